using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// Recognizes a document type named in a plain-language query, such as "invoices from acme"
    /// naming the type "Invoice".
    /// </summary>
    public static class DocumentTypeIntentPolicy
    {
        private static readonly Regex Word = new Regex(@"[\p{L}\p{Nd}]+", RegexOptions.CultureInvariant, TimeSpan.FromMilliseconds(100));

        /// <summary>
        /// Types are looked up by at most this many tokens.
        /// </summary>
        public const int MaximumTokens = 16;

        /// <summary>
        /// The query's words of two or more letters or digits, lowercased, each followed by its
        /// singular form when it is a plural ("invoices" gives "invoices", "invoice"); duplicates
        /// are dropped.
        /// </summary>
        public static string[] GetNormalizedQueryTokens(string query)
        {
            return Words(query)
                .SelectMany(word => new[] { word, Singular(word) })
                .Distinct(StringComparer.Ordinal)
                .Take(MaximumTokens)
                .ToArray();
        }

        /// <summary>
        /// True when every word of the type name occurs in the query, singular and plural forms
        /// alike; a name with no words is never named.
        /// </summary>
        public static bool QueryNamesDocumentType(string query, string documentTypeName)
        {
            var nameWords = Words(documentTypeName).Select(Singular).Distinct().ToArray();
            if (nameWords.Length == 0)
                return false;
            var queryWords = new HashSet<string>(Words(query).Select(Singular), StringComparer.Ordinal);
            return nameWords.All(queryWords.Contains);
        }

        private static IEnumerable<string> Words(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return Enumerable.Empty<string>();
            return Word.Matches(value)
                .Cast<Match>()
                .Select(match => match.Value.ToLowerInvariant())
                .Where(word => word.Length >= 2);
        }

        /// <summary>
        /// "policies" becomes "policy", "boxes" "box", "invoices" "invoice"; words ending in "ss"
        /// and short words are left alone.
        /// </summary>
        private static string Singular(string word)
        {
            if (word.Length <= 3 || word.EndsWith("ss", StringComparison.Ordinal) || !word.EndsWith("s", StringComparison.Ordinal))
                return word;
            if (word.EndsWith("ies", StringComparison.Ordinal))
                return word.Substring(0, word.Length - 3) + "y";
            if (word.EndsWith("xes", StringComparison.Ordinal) || word.EndsWith("ches", StringComparison.Ordinal) || word.EndsWith("shes", StringComparison.Ordinal))
                return word.Substring(0, word.Length - 2);
            return word.Substring(0, word.Length - 1);
        }
    }
}
