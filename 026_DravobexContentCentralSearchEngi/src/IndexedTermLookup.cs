using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using dtSearch.Engine;

namespace Dravobex.ContentCentral.SearchEngine
{
    /// <summary>
    /// Reuses native word-list readers while looking up one term at a time.
    /// </summary>
    public sealed class IndexedTermLookup : IDisposable
    {
        /// <summary>
        /// One reader per distinct index path. Readers stay open for the lifetime of the object and
        /// are released by Dispose.
        /// </summary>
        private readonly List<WordListBuilder> indexes = new List<WordListBuilder>();
        /// <summary>
        /// Cache keyed case-insensitively; a null value records an uncertain count for that term.
        /// </summary>
        private readonly Dictionary<string, long?> occurrences =
            new Dictionary<string, long?>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Once set, every later lookup returns null, because totals across the indexes can no
        /// longer be trusted.
        /// </summary>
        private bool uncertain;
        private readonly CancellationToken cancellationToken;

        /// <summary>
        /// Opens the supplied dtSearch index directories for repeated term-frequency queries.
        /// </summary>
        /// <param name="indexPaths">Deterministic, non-null dtSearch index directory paths.</param>
        /// <exception cref="ArgumentNullException"><paramref name="indexPaths"/> is null.</exception>
        public IndexedTermLookup(IEnumerable<string> indexPaths)
            : this(indexPaths, CancellationToken.None)
        {
        }

        /// <summary>
        /// Opens index readers that observe cancellation between idempotent native calls.
        /// </summary>
        /// <param name="indexPaths">The dtSearch index directory paths.</param>
        /// <param name="cancellationToken">A token checked before native probes begin.</param>
        public IndexedTermLookup(
            IEnumerable<string> indexPaths,
            CancellationToken cancellationToken)
        {
            this.cancellationToken = cancellationToken;
            try
            {
                // Duplicate paths differing only in case are opened once, so occurrences are not
                // double-counted.
                foreach (var indexPath in indexPaths.Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var reader = new WordListBuilder();
                    // The reader is added before OpenIndex so a failure or cancellation still
                    // disposes it in the catch below.
                    indexes.Add(reader);
                    if (!reader.OpenIndex(indexPath)) uncertain = true;
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>Determines whether the term may occur in the indexes.</summary>
        /// <param name="term">The literal ASCII letter-and-digit term.</param>
        /// <returns>False only when the term is known to be absent; true when it occurs or the count is uncertain.</returns>
        public bool Contains(string term)
        {
            return GetOccurrenceCount(term) != 0;
        }

        /// <summary>
        /// Retrieves the number of indexed occurrences.
        /// </summary>
        /// <param name="term">A literal term containing only ASCII letters and digits.</param>
        /// <returns>Zero for a certain absence, a positive count, or null for uncertainty.</returns>
        /// <exception cref="ArgumentException">The term contains regex or punctuation syntax.</exception>
        public long? GetOccurrenceCount(string term)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Only [0-9A-Za-z] is accepted, which keeps the term from being read as a wildcard or
            // pattern by ListMatchingWords.
            if (string.IsNullOrEmpty(term) || term.Any(character =>
                character < '0' || (character > '9' && character < 'A') ||
                (character > 'Z' && character < 'a') || character > 'z'))
            {
                throw new ArgumentException("A literal ASCII term is required.", nameof(term));
            }

            if (uncertain) return null;
            long? cached;
            if (occurrences.TryGetValue(term, out cached)) return cached;

            long total = 0;
            foreach (var reader in indexes)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Asks for at most one word starting at the exact term; Count > 0 means the term
                // exists in this index.
                reader.ListMatchingWords(term, 1, default(SearchFlags), 0);
                cancellationToken.ThrowIfCancellationRequested();
                if (reader.LastError != default(ErrorCodes))
                {
                    uncertain = true;
                    return null;
                }

                if (reader.Count > 0)
                {
                    int count = reader.GetNthWordCount(0);
                    // A non-positive count for a listed word cannot be trusted, so only this term
                    // is marked uncertain, not the whole lookup.
                    if (count <= 0 || reader.LastError != default(ErrorCodes))
                    {
                        occurrences[term] = null;
                        return null;
                    }

                    // Counts are summed across indexes, e.g. 3 in one index and 5 in another give
                    // 8.
                    total += count;
                }
            }

            occurrences[term] = total;
            return total;
        }

        /// <summary>Releases every contained native reader.</summary>
        public void Dispose()
        {
            foreach (var reader in indexes) reader.Dispose();
            indexes.Clear();
            occurrences.Clear();
        }
    }
}
