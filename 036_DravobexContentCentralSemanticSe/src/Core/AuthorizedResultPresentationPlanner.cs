using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// The relevance band of each authorized document and the state of the result set as a whole.
    /// </summary>
    public sealed class AuthorizedResultPresentation
    {
        public IReadOnlyDictionary<Guid, SearchRelevanceBand> Bands { get; internal set; } = new Dictionary<Guid, SearchRelevanceBand>();
        public SearchRelevanceState State { get; internal set; }
        /// <summary>
        /// Documents kept by ApplyReviewedCutoff whatever their band.
        /// </summary>
        public IReadOnlyCollection<Guid> PreservedDocumentIds { get; internal set; } = Array.Empty<Guid>();
    }

    /// <summary>
    /// Bands authorized results with the generation's calibrated similarity thresholds and cuts
    /// the merely additional ones once closer matches exist.
    /// </summary>
    public static class AuthorizedResultPresentationPlanner
    {
        /// <summary>
        /// Exact evidence (required anchors, a named document type, anchors found in the loaded
        /// passages) makes a document Exact, unless it only matched a field value partially. The
        /// other bands need a calibration made for this generation: without one they stay
        /// Unclassified. Similarity is the better of the encoder and specialist similarities; only
        /// the first MaximumBestResults documents at or above the best threshold are Best, and a
        /// partial field match is at least Strong.
        /// </summary>
        public static AuthorizedResultPresentation Build(
            string generationId,
            IEnumerable<FusedRank<Guid>> authorizedRanks,
            IReadOnlyDictionary<Guid, double> encoderSimilarityByDocument,
            IReadOnlyDictionary<Guid, double> specialistSimilarityByDocument,
            RelevanceCalibrationProfile calibration,
            string query,
            IReadOnlyDictionary<Guid, IReadOnlyCollection<string>> loadedPassagesByDocument,
            IEnumerable<Guid> exactAnchorDocumentIds,
            IEnumerable<Guid> documentTypeIntentDocumentIds,
            IEnumerable<Guid> partialFieldDocumentIds)
        {
            var trusted = calibration != null && string.Equals(calibration.GenerationId, generationId, StringComparison.Ordinal)
                ? calibration
                : null;
            var partial = new HashSet<Guid>(partialFieldDocumentIds ?? Enumerable.Empty<Guid>());
            var exact = new HashSet<Guid>(exactAnchorDocumentIds ?? Enumerable.Empty<Guid>());
            exact.UnionWith(documentTypeIntentDocumentIds ?? Enumerable.Empty<Guid>());
            exact.UnionWith(SemanticQueryAnchorPolicy.FindCorroboratedDocumentIds(query, loadedPassagesByDocument));

            var bands = new Dictionary<Guid, SearchRelevanceBand>();
            var bestCount = 0;
            foreach (var rank in (authorizedRanks ?? Enumerable.Empty<FusedRank<Guid>>()).OrderBy(rank => rank.Rank))
            {
                if (bands.ContainsKey(rank.Key))
                    continue;
                if (exact.Contains(rank.Key) && !partial.Contains(rank.Key))
                {
                    bands[rank.Key] = SearchRelevanceBand.Exact;
                    continue;
                }
                if (trusted == null)
                {
                    bands[rank.Key] = SearchRelevanceBand.Unclassified;
                    continue;
                }

                var similarity = Similarity(rank.Key, encoderSimilarityByDocument, specialistSimilarityByDocument);
                SearchRelevanceBand band;
                if (similarity >= trusted.BestMinimumSimilarity && bestCount < trusted.MaximumBestResults)
                {
                    band = SearchRelevanceBand.Best;
                    bestCount++;
                }
                else if (similarity >= trusted.StrongMinimumSimilarity || partial.Contains(rank.Key))
                {
                    band = SearchRelevanceBand.Strong;
                }
                else
                {
                    band = SearchRelevanceBand.Additional;
                }
                bands[rank.Key] = band;
            }

            SearchRelevanceState state;
            if (trusted == null)
                state = SearchRelevanceState.Unclassified;
            else
                state = bands.Values.Any(band => band == SearchRelevanceBand.Exact || band == SearchRelevanceBand.Best || band == SearchRelevanceBand.Strong)
                    ? SearchRelevanceState.Calibrated
                    : SearchRelevanceState.NoCloseMatch;
            return new AuthorizedResultPresentation { Bands = bands, State = state };
        }

        /// <summary>
        /// Keeps the given documents (complete content matches) through the cutoff; their bands are
        /// not changed.
        /// </summary>
        public static AuthorizedResultPresentation PreserveContentMatches(
            AuthorizedResultPresentation presentation,
            IEnumerable<Guid> documentIds)
        {
            if (presentation == null)
                throw new ArgumentNullException(nameof(presentation));
            return new AuthorizedResultPresentation
            {
                Bands = presentation.Bands,
                State = presentation.State,
                PreservedDocumentIds = presentation.PreservedDocumentIds
                    .Concat(documentIds ?? Enumerable.Empty<Guid>())
                    .Distinct()
                    .ToArray()
            };
        }

        /// <summary>
        /// Once a calibrated result set has close matches, documents that are only Additional are
        /// dropped, except preserved ones. Uncalibrated and no-close-match sets keep every rank.
        /// The rank order is kept.
        /// </summary>
        public static IEnumerable<FusedRank<Guid>> ApplyReviewedCutoff(
            IEnumerable<FusedRank<Guid>> authorizedRanks,
            AuthorizedResultPresentation presentation)
        {
            if (presentation == null)
                throw new ArgumentNullException(nameof(presentation));
            var ranks = authorizedRanks ?? Enumerable.Empty<FusedRank<Guid>>();
            if (presentation.State != SearchRelevanceState.Calibrated)
                return ranks.ToArray();
            var preserved = new HashSet<Guid>(presentation.PreservedDocumentIds);
            return ranks
                .Where(rank => preserved.Contains(rank.Key)
                    || !presentation.Bands.TryGetValue(rank.Key, out var band)
                    || band != SearchRelevanceBand.Additional)
                .ToArray();
        }

        private static double Similarity(Guid documentId,
            IReadOnlyDictionary<Guid, double> encoderSimilarityByDocument,
            IReadOnlyDictionary<Guid, double> specialistSimilarityByDocument)
        {
            var similarity = double.NegativeInfinity;
            if (encoderSimilarityByDocument != null && encoderSimilarityByDocument.TryGetValue(documentId, out var encoder))
                similarity = encoder;
            if (specialistSimilarityByDocument != null && specialistSimilarityByDocument.TryGetValue(documentId, out var specialist))
                similarity = Math.Max(similarity, specialist);
            return similarity;
        }
    }
}
