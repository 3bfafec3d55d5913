using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// Sizes the semantic candidate pool of a hybrid search and widens it when authorization or
    /// field filtering leaves too few results for the requested page.
    /// </summary>
    public static class HybridSearchPolicy
    {
        /// <summary>
        /// The bounds of the SemanticSearchCandidateCount setting.
        /// </summary>
        public const int MinimumCandidateCount = 50;
        public const int MaximumCandidateCount = 1000;

        /// <summary>
        /// Field conditions drop semantic candidates after retrieval, so a filtered search asks
        /// for this many candidates per result it needs.
        /// </summary>
        public const int ReadFilterCandidateFactor = 4;

        /// <summary>
        /// Candidates asked for per suggestion shown.
        /// </summary>
        public const int SuggestionCandidateFactor = 25;

        /// <summary>
        /// At least the configured count and enough for every result up to the end of the
        /// requested page; for example page 3 of 100 with a read filter needs 1200, capped to 1000.
        /// </summary>
        public static int CalculateCandidateCount(int pageIndex, int pageSize, int configuredCandidateCount, bool requiresReadFilter)
        {
            if (pageIndex < 0 || pageSize < 1)
                throw new ArgumentOutOfRangeException(nameof(pageIndex));
            var needed = (pageIndex + 1L) * pageSize * (requiresReadFilter ? ReadFilterCandidateFactor : 1);
            return Clamp(Math.Max(configuredCandidateCount, needed));
        }

        public static int CalculateSuggestionCandidateCount(int suggestionCount)
        {
            if (suggestionCount < 1)
                throw new ArgumentOutOfRangeException(nameof(suggestionCount));
            return Clamp((long)suggestionCount * SuggestionCandidateFactor);
        }

        /// <summary>
        /// Doubles the pool (quadruples it with a read filter) when the service stopped at the
        /// requested count and the authorized results do not reach past the requested page;
        /// otherwise, or at the maximum, the current count is kept.
        /// </summary>
        public static int CalculateAdaptiveCandidateCount(int candidateCount, bool candidateLimitReached,
            int authorizedResultCount, int pageIndex, int pageSize, bool requiresReadFilter)
        {
            if (!candidateLimitReached || authorizedResultCount > (pageIndex + 1L) * pageSize)
                return candidateCount;
            return Widen(candidateCount, requiresReadFilter ? ReadFilterCandidateFactor : 2);
        }

        public static int CalculateAdaptiveSuggestionCandidateCount(int candidateCount, bool candidateLimitReached,
            int authorizedResultCount, int suggestionCount)
        {
            if (!candidateLimitReached || authorizedResultCount >= suggestionCount)
                return candidateCount;
            return Widen(candidateCount, 2);
        }

        /// <summary>
        /// Keeps the semantic order and only the ids the authoritative field search also returned.
        /// </summary>
        public static IEnumerable<Guid> ApplyAuthoritativeFieldIntersection(IEnumerable<Guid> orderedSemanticDocumentIds,
            IEnumerable<Guid> authoritativeFieldDocumentIds)
        {
            var allowed = new HashSet<Guid>(authoritativeFieldDocumentIds ?? Enumerable.Empty<Guid>());
            return (orderedSemanticDocumentIds ?? Enumerable.Empty<Guid>())
                .Where(allowed.Contains)
                .Distinct()
                .ToArray();
        }

        private static int Widen(int candidateCount, int factor)
        {
            if (candidateCount >= MaximumCandidateCount)
                return candidateCount;
            return Clamp((long)Math.Max(candidateCount, 1) * factor);
        }

        private static int Clamp(long value)
            => (int)Math.Max(MinimumCandidateCount, Math.Min(MaximumCandidateCount, value));
    }
}
