/*
 * Finds identifiers that OCR may have misread by one character, in two phases. BuildCandidateQuery
 * and BuildCandidatePlan turn an identifier into a dtSearch request for every string within one
 * edit of it, plus space-split forms of all-digit values, optionally pruned to terms the index
 * holds. FindBestMatch then scans bounded text for a token run within one edit, and
 * FindIndexedMatch rebuilds that text from hit positions before delegating to it. Input
 * NormalizeQuery rejects makes the build and find methods return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    public static class OcrIdentifierMatchPolicy
    {
        public const int MaximumCandidateDocuments = 100;
        public const int MaximumReturnedMatches = 20;
        /// <summary>
        /// Total characters FindBestMatch reads across all evidence strings combined, not per
        /// string.
        /// </summary>
        public const int MaximumEvidenceCharacters = 32 * 1024;
        /// <summary>
        /// Returns null when the query fails NormalizeQuery or the optional filter removes every
        /// alternative; otherwise the quoted alternatives are OR-joined, and a single survivor
        /// comes back bare.
        /// </summary>
        public static string BuildCandidateQuery(string query, Func<string, bool> isIndexedTerm = null)
        {
            var alternatives = BuildAlternatives(query, isIndexedTerm);
            return alternatives == null ? null : JoinAlternatives(alternatives.Select(Quote));
        }

        public static OcrIdentifierQueryPlan BuildCandidatePlan(
            string query, Func<string, long?> indexedOccurrences)
        {
            if (indexedOccurrences == null) throw new ArgumentNullException("indexedOccurrences");

            // Counts are cached per term so the callback runs once per distinct term; a null count
            // means unknown and keeps the term, and only zero drops it.
            var counts = new Dictionary<string, long?>(StringComparer.OrdinalIgnoreCase);
            var alternatives = BuildAlternatives(query, term =>
            {
                long? occurrenceCount;
                if (!counts.TryGetValue(term, out occurrenceCount))
                    counts[term] = occurrenceCount = indexedOccurrences(term);
                return occurrenceCount != 0;
            });
            if (alternatives == null) return null;

            // With no space-split alternative no proximity rewrite is needed, so the plan has no
            // FilterRequest.
            if (alternatives.All(value => value.IndexOf(' ') < 0))
                return new OcrIdentifierQueryPlan(JoinAlternatives(alternatives.Select(Quote)), null);

            var filterTerms = new HashSet<string>(StringComparer.Ordinal);
            var requestTerms = new List<string>();
            foreach (var alternative in alternatives)
            {
                var terms = alternative.Split(new[] { ' ' });
                // The anchor is the term with the fewest occurrences, unknown counts ranking last
                // and ties keeping the earliest; every term of a surviving alternative was looked
                // up while filtering, so the counts lookup finds it.
                var anchor = 0;
                for (var index = 1; index < terms.Length; ++index)
                    if ((counts[terms[index]] ?? long.MaxValue) < (counts[terms[anchor]] ?? long.MaxValue))
                        anchor = index;
                var anchorTerm = Quote(terms[anchor]);
                filterTerms.Add(anchorTerm);
                if (terms.Length == 1) { requestTerms.Add(anchorTerm); continue; }
                var constraints = new List<string>();
                // Each side of the anchor becomes a phrase required within N words of it, N being
                // the term count: "12 345 6789" with "345" rarest gives ("345" w/3 "12") and
                // ("345" w/3 "6789").
                if (anchor > 0)
                    constraints.Add("(" + anchorTerm + " w/" + terms.Length + " " + Quote(string.Join(" ", terms.Take(anchor))) + ")");
                if (anchor + 1 < terms.Length)
                    constraints.Add("(" + anchorTerm + " w/" + terms.Length + " " + Quote(string.Join(" ", terms.Skip(anchor + 1))) + ")");
                requestTerms.Add("(" + string.Join(" and ", constraints) + ")");
            }
            // FilterRequest ORs only the anchors, each of which the matching alternative in
            // Request also requires.
            return new OcrIdentifierQueryPlan(JoinAlternatives(requestTerms), JoinAlternatives(filterTerms));
        }

        private static string Quote(string value)
        {
            return "\"" + value + "\"";
        }

        private static string JoinAlternatives(IEnumerable<string> source)
        {
            var values = source.Distinct(StringComparer.Ordinal).ToArray();
            return values.Length == 1 ? values[0] : "(" + string.Join(" or ", values) + ")";
        }

        /// <summary>
        /// Holds the value plus every string one deletion, substitution or insertion away over 0-9
        /// and A-Z; a 7-character value gives at most 1 + 7 + 252 + 288 = 548 entries before
        /// deduplication.
        /// </summary>
        private static HashSet<string> BuildAlternatives(string query, Func<string, bool> isIndexedTerm)
        {
            var normalized = NormalizeQuery(query);
            if (normalized == null) return null;
            var result = new HashSet<string>(StringComparer.Ordinal) { normalized };
            const string characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            for (var index = 0; index < normalized.Length; ++index)
            {
                result.Add(normalized.Remove(index, 1));
                for (var item = 0; item < characters.Length; ++item)
                    result.Add(normalized.Substring(0, index) + characters[item] +
                        normalized.Substring(index + 1));
            }
            for (var index = 0; index <= normalized.Length; ++index)
                for (var item = 0; item < characters.Length; ++item)
                    result.Add(normalized.Substring(0, index) + characters[item] +
                        normalized.Substring(index));
            // All-digit values of up to 16 digits also get every split of the unedited value into
            // two or three space-separated runs; 1234567 gives 6 plus 15 such forms.
            if (normalized.All(character => character >= '0' && character <= '9') &&
                normalized.Length <= 16)
            {
                for (var seam = 1; seam < normalized.Length; ++seam)
                {
                    result.Add(normalized.Substring(0, seam) + " " + normalized.Substring(seam));
                    for (var next = seam + 1; next < normalized.Length; ++next)
                        result.Add(normalized.Substring(0, seam) + " " +
                            normalized.Substring(seam, next - seam) + " " + normalized.Substring(next));
                }
            }
            // Each distinct term is checked once, and an alternative is dropped when any of its
            // terms is reported missing.
            if (isIndexedTerm != null)
            {
                var present = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
                result.RemoveWhere(alternative => alternative.Split(new[] { ' ' })
                    .Any(term =>
                    {
                        bool isPresent;
                        if (!present.TryGetValue(term, out isPresent))
                            present[term] = isPresent = isIndexedTerm(term);
                        return !isPresent;
                    }));
            }
            return result.Count > 0 ? result : null;
        }

        /// <summary>
        /// Separators are dropped and letters uppercased; the result must be 7 to 32 characters
        /// with at least 3 digits, and separators are allowed only if it is all digits:
        /// "12-345-678" gives "12345678", "ab12345" gives "AB12345", "AB-12345" gives null.
        /// </summary>
        public static string NormalizeQuery(string query)
        {
            var value = (query ?? string.Empty).Trim();
            if (value.Length == 0 || value.Length > 80) return null;

            var builder = new StringBuilder();
            foreach (var character in value)
            {
                if (IsAsciiLetterOrDigit(character)) builder.Append(char.ToUpperInvariant(character));
                else if (!IsSeparator(character)) return null;
            }
            var normalized = builder.ToString();
            var digitCount = normalized.Count(character => character >= '0' && character <= '9');
            if (normalized.Length < 7 || normalized.Length > 32 || digitCount < 3) return null;
            if (digitCount != normalized.Length && value.Any(IsSeparator)) return null;
            return normalized;
        }

        /// <summary>
        /// Truncates each evidence string to the characters left in the shared budget, returns the
        /// first exact match at once, otherwise the first distance-one match, or null.
        /// </summary>
        public static OcrIdentifierMatch FindBestMatch(string query, IEnumerable<string> authorizedEvidence)
        {
            var normalized = NormalizeQuery(query);
            if (normalized == null) return null;
            var digitsOnly = normalized.All(character => character >= '0' && character <= '9');
            OcrIdentifierMatch best = null;
            var remainingCharacters = MaximumEvidenceCharacters;
            foreach (var evidence in authorizedEvidence)
            {
                if (remainingCharacters <= 0) break;
                if (String.IsNullOrEmpty(evidence)) continue;
                var boundedEvidence = evidence.Substring(
                    0, Math.Min(evidence.Length, remainingCharacters));
                remainingCharacters -= boundedEvidence.Length;
                var tokens = Tokens.Matches(boundedEvidence);
                // Each start token is extended token by token; a candidate is scored once its
                // length is within one of the identifier's and dropped once it is longer.
                for (var start = 0; start < tokens.Count; ++start)
                {
                    var candidate = new StringBuilder();
                    for (var index = start; index < tokens.Count; ++index)
                    {
                        var token = tokens[index];
                        // A token ending at the truncation point while the text continues with a
                        // letter or digit was cut off, so extension stops there.
                        if (boundedEvidence.Length < evidence.Length &&
                            token.Index + token.Length == boundedEvidence.Length &&
                            IsAsciiLetterOrDigit(evidence[boundedEvidence.Length])) break;
                        if (index > start)
                        {
                            var previous = tokens[index - 1];
                            var gap = boundedEvidence.Substring(
                                previous.Index + previous.Length, token.Index - previous.Index - previous.Length);
                            // Only all-digit identifiers may span tokens, across gaps of 1 to 3
                            // separators, so "12 345-6789" can match 123456789; a letter-bearing
                            // identifier must sit in one token.
                            if (!digitsOnly || gap.Length == 0 || gap.Length > 3) break;
                            if (!gap.All(IsSeparator)) break;
                        }
                        // An all-digit identifier tolerates at most one non-digit per token; the
                        // edit-distance check then counts it.
                        if (digitsOnly && token.Value.Count(character => character < '0' || character > '9') > 1) break;
                        candidate.Append(token.Value.ToUpperInvariant());
                        if (candidate.Length > normalized.Length + 1) break;
                        if (candidate.Length < normalized.Length - 1) continue;
                        var value = candidate.ToString();
                        var distance = GetSingleEditDistance(normalized, value);
                        if (distance > 1) continue;
                        // Original is the evidence span from the start token to the current one,
                        // separators included.
                        var result = new OcrIdentifierMatch(
                            boundedEvidence.Substring(tokens[start].Index,
                                token.Index + token.Length - tokens[start].Index), value, distance);
                        if (best == null || result.EditDistance < best.EditDistance) best = result;
                        if (distance == 0) return result;
                    }
                }
            }
            return best;
        }

        /// <summary>
        /// Each detail string is parsed as the attributes of a hit element; malformed entries,
        /// entries over 8192 characters and words that are not 1 to 64 ASCII letters or digits are
        /// skipped. At most 128 entries and 512 positions are read, and a later word at the same
        /// offset replaces an earlier one.
        /// </summary>
        public static OcrIdentifierMatch FindIndexedMatch(string query, IEnumerable<string> hitDetails)
        {
            var values = new SortedDictionary<int, string>();
            var parsedHits = 0;
            foreach (var details in hitDetails)
            {
                if (++parsedHits > 128) break;
                if (values.Count >= 512) break;
                if (String.IsNullOrEmpty(details) || details.Length > 8192) continue;
                XElement hit;
                try { hit = XElement.Parse("<hit " + details + " />"); }
                catch (XmlException) { continue; }
                var word = (string)hit.Attribute("word");
                var positions = (string)hit.Attribute("hits");
                if (String.IsNullOrEmpty(word) || word.Length > 64 ||
                    !word.All(IsAsciiLetterOrDigit) || String.IsNullOrEmpty(positions)) continue;
                foreach (var position in positions.Split(
                    new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (values.Count >= 512) break;
                    int offset;
                    if (int.TryParse(position, out offset) && offset >= 0) values[offset] = word;
                }
            }

            var lines = new List<string>();
            var current = new StringBuilder();
            int? expected = null;
            // Each run of consecutive offsets becomes one space-joined line: 10:"12", 11:"345",
            // 13:"6789" gives "12 345" and "6789".
            foreach (var value in values)
            {
                if (expected != value.Key && current.Length > 0)
                {
                    lines.Add(current.ToString());
                    current.Clear();
                }
                if (current.Length > 0) current.Append(' ');
                current.Append(value.Value);
                expected = value.Key + 1;
            }
            if (current.Length > 0) lines.Add(current.ToString());
            return FindBestMatch(query, lines);
        }

        /// <summary>Returns the Levenshtein distance, clamped at two.</summary>
        public static int GetSingleEditDistance(string expected, string actual)
        {
            if (Math.Abs(expected.Length - actual.Length) > 1) return 2;
            var expectedIndex = 0;
            var actualIndex = 0;
            var edits = 0;
            while (expectedIndex < expected.Length && actualIndex < actual.Length)
            {
                if (expected[expectedIndex] == actual[actualIndex])
                {
                    ++expectedIndex; ++actualIndex; continue;
                }
                if (++edits > 1) return 2;
                if (expected.Length >= actual.Length) ++expectedIndex;
                if (actual.Length >= expected.Length) ++actualIndex;
            }
            return edits + ((expectedIndex < expected.Length || actualIndex < actual.Length) ? 1 : 0);
        }

        private static bool IsAsciiLetterOrDigit(char value)
        {
            return value >= '0' && value <= '9' || value >= 'A' && value <= 'Z' || value >= 'a' && value <= 'z';
        }

        private static bool IsSeparator(char value)
        {
            return value == ' ' || value == '\t' || value == '-' || value == '.' || value == ':' || value == '/';
        }

        private static readonly Regex Tokens = new Regex(
            "[A-Za-z0-9]+", RegexOptions.CultureInvariant, TimeSpan.FromMilliseconds(100));
    }

    /// <summary>
    /// FilterRequest is null unless some alternative was space-split.
    /// </summary>
    public sealed class OcrIdentifierQueryPlan
    {
        public OcrIdentifierQueryPlan(string request, string filterRequest)
        {
            Request = request;
            FilterRequest = filterRequest;
        }

        public string Request { get; }

        public string FilterRequest { get; }
    }

    public sealed class OcrIdentifierMatch
    {
        public OcrIdentifierMatch(string original, string normalized, int editDistance)
        {
            Original = original; Normalized = normalized; EditDistance = editDistance;
        }

        public string Original { get; }
        public string Normalized { get; }
        public int EditDistance { get; }
    }
}
