/*
 * Computes per-intent coverage evidence for a semantic query, restricted to documents the caller
 * is allowed to see. Build discards a calibration made for another generation, orders the intents,
 * and reduces each intent's candidates to the closest one per authorized document. It then adds
 * documents whose loaded passages corroborate the intent text and chooses state and reason from
 * those counts. Finally it records one ranking evidence entry per intent. Each call depends only
 * on its arguments, so nothing is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dravobex.ContentCentral.SemanticSearch.Contracts;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// What one intent's ranking showed among the authorized documents.
    /// </summary>
    public sealed class AuthorizedIntentRankingEvidence
    {
        /// <summary>
        /// Build always sets this to "semantic".
        /// </summary>
        public string CandidateSource { get; internal set; }
        /// <summary>
        /// Not reported by the semantic service in this protocol, so it stays null.
        /// </summary>
        public string EmbeddingModel { get; internal set; }
        /// <summary>
        /// Build sets this only when the calibration matches the generation; otherwise it stays
        /// null.
        /// </summary>
        public string CalibrationPolicyId { get; internal set; }
        /// <summary>
        /// Null when uncalibrated; otherwise true when at least one candidate reached the strong
        /// threshold, ignoring passage corroboration.
        /// </summary>
        public bool? AboveThreshold { get; internal set; }
        /// <summary>
        /// Not reported by the semantic service in this protocol, so it stays null.
        /// </summary>
        public double? PrecisionEstimate { get; internal set; }
        /// <summary>
        /// Build never sets this, so its results carry false here, and likewise for
        /// CandidateCountIsMinimum.
        /// </summary>
        public bool RankBasesClosed { get; internal set; }
        public bool CalibratedCountsIncluded { get; internal set; }
        public int CandidateCount { get; internal set; }
        public bool CountExact { get; internal set; }
        public bool CandidateCountIsMinimum { get; internal set; }
        /// <summary>
        /// Build never sets CandidateLimit or MatchedTerm, so both stay null in its output.
        /// </summary>
        public int? CandidateLimit { get; internal set; }
        public string Role { get; internal set; }
        public string PassagePolicyId { get; internal set; }
        public string RequiredTermRuleId { get; internal set; }
        public string MatchedTerm { get; internal set; }
        /// <summary>
        /// Distance of the closest authorized candidate, set even when that candidate is below the
        /// threshold.
        /// </summary>
        public double? BestDistance { get; internal set; }
        public string Status { get; internal set; }
        public string Reason { get; internal set; }
    }

    /// <summary>
    /// Whether one intent of a multi-intent query is covered by the authorized results, with the
    /// best covering document and its passages.
    /// </summary>
    public sealed class AuthorizedIntentCoverage
    {
        public string IntentId { get; internal set; }
        public string Role { get; internal set; }
        public string Label { get; internal set; }
        /// <summary>
        /// State and Status agree: Status is the lower-case name of State.
        /// </summary>
        public IntentCoverageState State { get; internal set; }
        public string Status { get; internal set; }
        public string Reason { get; internal set; }
        /// <summary>
        /// Coverage matters only when the query has more than one intent.
        /// </summary>
        public bool IsMaterial { get; internal set; }
        /// <summary>
        /// Threshold matches plus corroborated documents that are not already among them, so no
        /// document counts twice.
        /// </summary>
        public int MatchedDocumentCount { get; internal set; }
        /// <summary>
        /// Size of the distinct authorized set, the same for every intent of one call.
        /// </summary>
        public int MaximumPossibleDocumentCount { get; internal set; }
        /// <summary>
        /// Guid.Empty when neither a threshold match nor a corroborated document exists.
        /// </summary>
        public Guid DocumentId { get; internal set; }
        /// <summary>
        /// Filled only from a threshold match, so a document covered by passages alone has no
        /// passage ids here.
        /// </summary>
        public IReadOnlyList<Guid> PassageIds { get; internal set; } = Array.Empty<Guid>();
        public IReadOnlyList<AuthorizedIntentRankingEvidence> Rankings { get; internal set; } = Array.Empty<AuthorizedIntentRankingEvidence>();
    }

    /// <summary>
    /// Decides, per intent, which authorized documents cover it. With a calibration made for the
    /// generation a candidate covers its intent at or above the strong similarity threshold;
    /// without one every authorized candidate counts but the coverage stays Unclassified. A
    /// document whose loaded passages contain the intent's required anchors covers it as well.
    /// </summary>
    public static class AuthorizedIntentCoveragePlanner
    {
        /// <summary>
        /// Reported in the evidence only when PassageIds is non-empty.
        /// </summary>
        public const string PassagePolicyId = "ranking-passage-then-supporting-v1";

        public static IReadOnlyList<AuthorizedIntentCoverage> Build(
            string generationId,
            IEnumerable<SemanticIntentRanking> intentRankings,
            IEnumerable<Guid> authorizedDocumentIds,
            RelevanceCalibrationProfile calibration,
            IReadOnlyDictionary<Guid, IReadOnlyCollection<string>> loadedPassagesByDocument = null)
        {
            // The generation ids are compared ordinally, so a calibration for any other generation
            // is treated as absent.
            var trusted = calibration != null && string.Equals(calibration.GenerationId, generationId, StringComparison.Ordinal)
                ? calibration
                : null;
            // Duplicates collapse here, and a null argument means that no document is authorized.
            var authorized = new HashSet<Guid>(authorizedDocumentIds ?? Enumerable.Empty<Guid>());
            // The comparison is case-sensitive, so only the exact role "primary" comes first. The
            // remaining intents follow by Ordinal, then IntentIndex, and null rankings are
            // dropped.
            var rankings = (intentRankings ?? Enumerable.Empty<SemanticIntentRanking>())
                .Where(ranking => ranking != null)
                .OrderBy(ranking => string.Equals(ranking.Role, "primary", StringComparison.Ordinal) ? 0 : 1)
                .ThenBy(ranking => ranking.Ordinal)
                .ThenBy(ranking => ranking.IntentIndex)
                .ToList();
            // A lone intent yields IsMaterial false even when it is unsupported.
            var material = rankings.Count > 1;
            var result = new List<AuthorizedIntentCoverage>(rankings.Count);
            foreach (var ranking in rankings)
            {
                // One entry per document: its closest candidate decides.
                var candidates = (ranking.Candidates ?? Array.Empty<SemanticCandidate>())
                    .Where(candidate => candidate != null && authorized.Contains(candidate.DocumentId))
                    .GroupBy(candidate => candidate.DocumentId)
                    .Select(group => group.OrderBy(candidate => candidate.Distance).First())
                    .OrderBy(candidate => candidate.Distance)
                    .ThenBy(candidate => candidate.SemanticRank)
                    .ToList();
                // Without a trusted calibration every authorized candidate passes, so the count
                // and covering document are still filled while the state stays Unclassified.
                var matched = candidates
                    .Where(candidate => trusted == null || candidate.CosineSimilarity >= trusted.StrongMinimumSimilarity)
                    .ToList();
                // Passage corroboration runs only when passages were supplied. It keeps authorized
                // documents that no threshold match already represents.
                var corroborated = loadedPassagesByDocument == null
                    ? new List<Guid>()
                    : SemanticQueryAnchorPolicy.FindCorroboratedDocumentIds(ranking.IntentText, loadedPassagesByDocument)
                        .Where(authorized.Contains)
                        .Where(id => matched.All(candidate => candidate.DocumentId != id))
                        .ToList();
                // Example: three candidates above the threshold plus one corroborated document
                // that is not among them give four.
                var matchedCount = matched.Count + corroborated.Count;

                IntentCoverageState state;
                string reason;
                // The uncalibrated branch comes first, so its reason is always "uncalibrated"
                // whatever the counts.
                if (trusted == null)
                {
                    state = IntentCoverageState.Unclassified;
                    reason = "uncalibrated";
                }
                else if (matchedCount > 0)
                {
                    state = IntentCoverageState.Supported;
                    // The calibrated-match reason wins whenever at least one candidate crossed the
                    // threshold, even if passages also corroborated other documents.
                    reason = matched.Count > 0 ? "calibrated_match" : "passage_anchor_match";
                }
                else
                {
                    state = IntentCoverageState.Unsupported;
                    // This separates authorized candidates that were too far away from having no
                    // authorized candidate at all.
                    reason = candidates.Count > 0 ? "below_calibrated_threshold" : "no_authorized_candidate";
                }
                var status = state == IntentCoverageState.Supported ? "supported"
                    : state == IntentCoverageState.Unsupported ? "unsupported" : "unclassified";

                // The covering document shows its ranking passage first, then its supporting ones.
                var best = matched.FirstOrDefault();
                // Example: a best match with passage P and supporting passages [P, Guid.Empty, Q]
                // yields [P, Q]. The ranking passage stays first, while empty ids and repeats are
                // dropped.
                var passageIds = best == null
                    ? Array.Empty<Guid>()
                    : new[] { best.PassageId }
                        .Concat(best.SupportingPassageIds ?? Array.Empty<Guid>())
                        .Where(id => id != Guid.Empty)
                        .Distinct()
                        .ToArray();

                // The single evidence entry reports the candidate count after reduction to one per
                // document, so CountExact refers to that reduced list.
                result.Add(new AuthorizedIntentCoverage
                {
                    IntentId = ranking.IntentIndex.ToString(CultureInfo.InvariantCulture),
                    Role = ranking.Role,
                    Label = ranking.IntentText,
                    State = state,
                    Status = status,
                    Reason = reason,
                    IsMaterial = material,
                    MatchedDocumentCount = matchedCount,
                    MaximumPossibleDocumentCount = authorized.Count,
                    DocumentId = best != null ? best.DocumentId : corroborated.FirstOrDefault(),
                    PassageIds = passageIds,
                    Rankings = new[]
                    {
                        new AuthorizedIntentRankingEvidence
                        {
                            // The rule id appears only when corroboration added at least one
                            // document.
                            CandidateSource = "semantic",
                            CalibrationPolicyId = trusted == null ? null : RelevanceCalibrationProfile.CurrentId,
                            AboveThreshold = trusted == null ? (bool?)null : matched.Count > 0,
                            CalibratedCountsIncluded = trusted != null,
                            CandidateCount = candidates.Count,
                            CountExact = true,
                            Role = ranking.Role,
                            PassagePolicyId = passageIds.Length > 0 ? PassagePolicyId : null,
                            RequiredTermRuleId = corroborated.Count > 0 ? SemanticQueryAnchorPolicy.CurrentId : null,
                            BestDistance = candidates.Count > 0 ? candidates[0].Distance : (double?)null,
                            Status = status,
                            Reason = reason
                        }
                    }
                });
            }
            // One entry per non-null ranking, in the order sorted above; an empty or null ranking
            // input yields an empty list.
            return result;
        }
    }
}
