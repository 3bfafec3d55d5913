/*
 * Expands formatted numeric input into its written form, a space-separated form and a bare digit
 * string for search. The four methods share one gate: at most 80 characters, an optional leading
 * plus, digits at both ends and only digits, whitespace, parentheses, periods, slashes and hyphens
 * between. They differ in the digit count they require and which forms they return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>Prepares the commonly exact structured numeric fields the lexical and
    /// metadata engines both see, without changing conventional free-form search.</summary>
    public static class StructuredNumericSearchPolicy
    {
        private const int MinimumDigits = 7;
        private const int MinimumPartialPrefixDigits = 6;
        private const int MinimumPartialDigits = 4;
        private const int MaximumInputLength = 80;

        private static readonly TimeSpan RegexTimeout = TimeSpan.FromMilliseconds(100);
        private static readonly Regex SeparatorRuns = new Regex(
            @"[^0-9]+", RegexOptions.CultureInvariant, RegexTimeout);
        private static readonly Regex AllowedValue = new Regex(
            @"^\+?[0-9][0-9\s()./\-]*[0-9]$",
            RegexOptions.CultureInvariant, RegexTimeout);

        /// <summary>Returns unique expressions for one value, never adding fuzzy alternatives.</summary>
        public static IReadOnlyList<string> GetExactVariants(string input)
        {
            var value = (input ?? String.Empty).Trim();
            if (value.Length == 0 || value.Length > MaximumInputLength ||
                !AllowedValue.IsMatch(value)) return Array.Empty<string>();

            // "+1 (555) 123-4567" has 11 digits and gives "+1 (555) 123-4567", "1 555 123 4567"
            // and "15551234567".
            var digits = new string(value.Where(Char.IsDigit).ToArray());
            if (digits.Length < MinimumDigits) return Array.Empty<string>();

            // A bare digit string has no separators to vary, so it yields nothing, and
            // DtSearchQueryPolicy.Prepare goes on to its other rules.
            if (digits.Length == value.Length) return Array.Empty<string>();

            // The leading plus is dropped and each run of non-digits becomes one space.
            var anyMatch = SeparatorRuns.Replace(value.TrimStart('+'), " ").Trim();

            return new[] { value, anyMatch, digits }
                .Where(candidate => !String.IsNullOrWhiteSpace(candidate))
                .Distinct(StringComparer.Ordinal)
                .ToArray();
        }

        /// <summary>
        /// Needs only 6 digits and accepts an unseparated value, whose three forms collapse to one:
        /// "123456" gives just "123456".
        /// </summary>
        public static IReadOnlyList<string> GetPartialPrefixVariants(string input)
        {
            var value = (input ?? String.Empty).Trim();
            if (value.Length == 0 || value.Length > MaximumInputLength ||
                !AllowedValue.IsMatch(value)) return Array.Empty<string>();

            var digits = new string(value.Where(Char.IsDigit).ToArray());
            if (digits.Length < MinimumPartialPrefixDigits) return Array.Empty<string>();

            var anyMatch = SeparatorRuns.Replace(value.TrimStart('+'), " ").Trim();
            return new[] { value, anyMatch, digits }
                .Where(candidate => !String.IsNullOrWhiteSpace(candidate))
                .Distinct(StringComparer.Ordinal)
                .ToArray();
        }

        /// <summary>
        /// Same three forms as the prefix case, from as few as 4 digits.
        /// </summary>
        public static IReadOnlyList<string> GetPartialSuffixVariants(string input)
        {
            var value = (input ?? String.Empty).Trim();
            if (value.Length == 0 || value.Length > MaximumInputLength ||
                !AllowedValue.IsMatch(value)) return Array.Empty<string>();

            var digits = new string(value.Where(Char.IsDigit).ToArray());
            if (digits.Length < MinimumPartialDigits) return Array.Empty<string>();

            var anyMatch = SeparatorRuns.Replace(value.TrimStart('+'), " ").Trim();
            return new[] { value, anyMatch, digits }
                .Where(candidate => !String.IsNullOrWhiteSpace(candidate))
                .Distinct(StringComparer.Ordinal)
                .ToArray();
        }

        /// <summary>
        /// Returns only the bare digits, and only when there are at least 4: "12-34" gives "1234".
        /// </summary>
        public static IReadOnlyList<string> GetPartialTrailingSegmentVariants(string input)
        {
            var value = (input ?? String.Empty).Trim();
            if (value.Length == 0 || value.Length > MaximumInputLength ||
                !AllowedValue.IsMatch(value)) return Array.Empty<string>();

            var digits = new string(value.Where(Char.IsDigit).ToArray());
            return digits.Length < MinimumPartialDigits
                ? Array.Empty<string>() : new[] { digits };
        }
    }
}
