using System;
using System.Linq;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>Shapes ordinary Content Central text for conventional dtSearch requests.</summary>
    public static class DtSearchQueryPolicy
    {
        private const string MatchAllQuery = "xlastword";

        public static string Prepare(string input, bool exactPhrase)
        {
            var query = (input ?? String.Empty).Trim();
            if (query.Length == 0)
            {
                // dtSearch treats an empty request as an error. A blank browse therefore
                // asks for the inexpensive match-all search term.
                return MatchAllQuery;
            }
            // Quoted input and already prepared variant expressions pass through, so preparing
            // twice does not nest quotes.
            if (IsFullyQuoted(query) || IsPreparedVariantExpression(query)) return query;

            var structuredVariants =
                StructuredNumericSearchPolicy.GetExactVariants(query);
            // Numeric values become an or of their quoted exact variants before phrase handling.
            if (structuredVariants.Count > 0)
            {
                return "(" + String.Join(" or ", structuredVariants.Select(value =>
                    "\"" + value + "\"")) + ")";
            }

            if (exactPhrase) return PrepareExactPhrase(query);
            // Queries routed lexical-only keep their own syntax untouched.
            if (QueryRouter.Decide(query, false, false).Route == SearchRoute.LexicalOnly)
                return query;

            // A simple dash is searchable, but dtSearch interprets a dash at a word
            // boundary as required exclusion, so conventional "-secret" remains an
            // intentional exclusion.
            return query.IndexOf('-') >= 0 && query.IndexOf(" -", StringComparison.Ordinal) < 0
                ? PrepareExactPhrase(query) : query;
        }

        /// <summary>Removes the surrounding quotes from a quoted field value that
        /// holds no inner quote; any other value is returned unchanged.</summary>
        public static string NormalizeFieldValue(string input)
        {
            var value = input ?? String.Empty;
            var trimmed = value.Trim();
            if (trimmed.Length < 2 || trimmed[0] != '"' || trimmed[trimmed.Length - 1] != '"')
                return value;

            // Any number of leading and trailing quotes is stripped; an inner quote keeps the
            // value as given.
            var leadingQuotes = 0;
            while (leadingQuotes < trimmed.Length && trimmed[leadingQuotes] == '"')
                ++leadingQuotes;
            var trailingQuotes = trimmed.Length - 1;
            while (trailingQuotes >= leadingQuotes && trimmed[trailingQuotes] == '"')
                --trailingQuotes;
            for (var index = leadingQuotes; index <= trailingQuotes; ++index)
                if (trimmed[index] == '"') return value;
            // Retain whitespace inside an intentionally quoted value while deleting
            // the delimiters around the actual terms.
            return trailingQuotes >= leadingQuotes
                ? trimmed.Substring(leadingQuotes, trailingQuotes - leadingQuotes + 1)
                : String.Empty;
        }

        private static string PrepareExactPhrase(string query)
        {
            Guid identity;
            if (Guid.TryParse(query, out identity))
            {
                // Native document identifiers are hyphenated in Content Central while
                // matching storage variants do not always include the same hyphens.
                return "(\"" + query + "\" or \"" + query.Replace("-", String.Empty) + "\")";
            }

            return "\"" + query + "\"";
        }

        private static bool IsFullyQuoted(string query)
        {
            return query.Length >= 2 && query[0] == '"' && query[query.Length - 1] == '"';
        }

        private static bool IsPreparedVariantExpression(string query)
        {
            return query.StartsWith("(\"", StringComparison.Ordinal) &&
                query.EndsWith("\")", StringComparison.Ordinal) &&
                query.IndexOf("\" or \"", StringComparison.Ordinal) >= 0;
        }
    }
}
