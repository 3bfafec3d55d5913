using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// A passage chosen to classify one document of the requested page.
    /// </summary>
    public sealed class AuthorizedPassageSelection
    {
        public AuthorizedPassageSelection(Guid documentId, Guid passageId)
        {
            DocumentId = documentId;
            PassageId = passageId;
        }

        public Guid DocumentId { get; private set; }
        public Guid PassageId { get; private set; }
    }

    /// <summary>
    /// The fused ranking of every authorized document, best first.
    /// </summary>
    public sealed class AuthorizedSearchPlan
    {
        public IReadOnlyList<FusedRank<Guid>> AuthorizedRanks { get; internal set; } = Array.Empty<FusedRank<Guid>>();
        public int TotalCount { get; internal set; }
        /// <summary>
        /// The ranking passage of each semantic document on the requested page.
        /// </summary>
        public IReadOnlyList<AuthorizedPassageSelection> ClassificationPassageSelections { get; internal set; } = Array.Empty<AuthorizedPassageSelection>();
        /// <summary>
        /// Authorized documents whose content matched at least one query term completely.
        /// </summary>
        public IReadOnlyCollection<Guid> CompleteMatchDocumentIds { get; internal set; } = Array.Empty<Guid>();
    }

    /// <summary>
    /// Fuses the lexical order and the semantic ranks of the authorized documents with reciprocal
    /// rank fusion. Semantic candidates count only when authorized; lexical and preferred ids come
    /// from authorized searches already.
    /// </summary>
    public static class AuthorizedSearchPlanner
    {
        /// <summary>
        /// The usual reciprocal-rank-fusion constant: a document ranked first in one lane scores
        /// 1/61, one ranked first in both lanes 2/61.
        /// </summary>
        public const int FusionConstant = 60;

        public static AuthorizedSearchPlan Build(
            IEnumerable<Guid> lexicalDocumentIds,
            IEnumerable<SearchSemanticCandidate> semanticCandidates,
            IEnumerable<Guid> authorizedSemanticDocumentIds,
            int pageIndex,
            int pageSize,
            IEnumerable<Guid> preferredDocumentIds)
        {
            if (pageIndex < 0 || pageSize < 1 || pageIndex > int.MaxValue / pageSize)
                throw new ArgumentOutOfRangeException(nameof(pageIndex));

            // Lexical ranks are 1-based positions in the given order; a repeated id keeps its first
            // position.
            var lexicalRanks = new Dictionary<Guid, int>();
            foreach (var id in lexicalDocumentIds ?? Enumerable.Empty<Guid>())
            {
                if (id != Guid.Empty && !lexicalRanks.ContainsKey(id))
                    lexicalRanks[id] = lexicalRanks.Count + 1;
            }

            // Semantic ranks are renumbered 1..n in the service's order, so gaps left by
            // unauthorized candidates do not weaken the remaining ones.
            var authorizedSemantic = new HashSet<Guid>(authorizedSemanticDocumentIds ?? Enumerable.Empty<Guid>());
            var semanticByDocument = new Dictionary<Guid, SearchSemanticCandidate>();
            var semanticRanks = new Dictionary<Guid, int>();
            foreach (var candidate in (semanticCandidates ?? Enumerable.Empty<SearchSemanticCandidate>())
                .Where(candidate => candidate != null && authorizedSemantic.Contains(candidate.DocumentId))
                .OrderBy(candidate => candidate.SemanticRank))
            {
                if (semanticByDocument.ContainsKey(candidate.DocumentId))
                    continue;
                semanticByDocument[candidate.DocumentId] = candidate;
                semanticRanks[candidate.DocumentId] = semanticRanks.Count + 1;
            }

            var preferred = new HashSet<Guid>((preferredDocumentIds ?? Enumerable.Empty<Guid>()).Where(id => id != Guid.Empty));
            var keys = lexicalRanks.Keys.Concat(semanticRanks.Keys).Concat(preferred).Distinct().ToList();

            // Preferred documents lead; within each group the fused score decides and the id
            // breaks ties, so the order is the same on every run.
            var ordered = keys
                .Select(key => new
                {
                    Key = key,
                    Lexical = lexicalRanks.TryGetValue(key, out var lexical) ? lexical : (int?)null,
                    Semantic = semanticRanks.TryGetValue(key, out var semantic) ? semantic : (int?)null
                })
                .Select(entry => new
                {
                    entry.Key,
                    entry.Lexical,
                    entry.Semantic,
                    Score = Contribution(entry.Lexical) + Contribution(entry.Semantic)
                })
                .OrderBy(entry => preferred.Contains(entry.Key) ? 0 : 1)
                .ThenByDescending(entry => entry.Score)
                .ThenBy(entry => entry.Key)
                .ToList();
            var ranks = ordered
                .Select((entry, index) => new FusedRank<Guid>(entry.Key, entry.Score, index + 1, entry.Lexical, entry.Semantic))
                .ToArray();

            var page = ranks.Skip(pageIndex * pageSize).Take(pageSize);
            return new AuthorizedSearchPlan
            {
                AuthorizedRanks = ranks,
                TotalCount = ranks.Length,
                ClassificationPassageSelections = page
                    .Where(rank => semanticByDocument.ContainsKey(rank.Key) && semanticByDocument[rank.Key].PassageId != Guid.Empty)
                    .Select(rank => new AuthorizedPassageSelection(rank.Key, semanticByDocument[rank.Key].PassageId))
                    .ToArray(),
                CompleteMatchDocumentIds = semanticByDocument.Values
                    .Where(candidate => candidate.CompleteMatchTermCount > 0)
                    .Select(candidate => candidate.DocumentId)
                    .ToArray()
            };
        }

        private static double Contribution(int? rank)
            => rank.HasValue ? 1d / (FusionConstant + rank.Value) : 0d;
    }
}
