namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// The similarity thresholds the semantic service calibrated for one index generation: a
    /// document at or above BestMinimumSimilarity is a best match (at most MaximumBestResults of
    /// them), one at or above StrongMinimumSimilarity a strong match.
    /// </summary>
    public sealed class RelevanceCalibrationProfile
    {
        /// <summary>
        /// Names the threshold-band rule, reported with coverage evidence.
        /// </summary>
        public const string CurrentId = "calibrated-similarity-bands-v1";

        public RelevanceCalibrationProfile(string generationId, double bestMinimumSimilarity,
            double strongMinimumSimilarity, int maximumBestResults)
        {
            GenerationId = generationId;
            BestMinimumSimilarity = bestMinimumSimilarity;
            StrongMinimumSimilarity = strongMinimumSimilarity;
            MaximumBestResults = maximumBestResults;
        }

        public string GenerationId { get; private set; }
        public double BestMinimumSimilarity { get; private set; }
        public double StrongMinimumSimilarity { get; private set; }
        public int MaximumBestResults { get; private set; }
    }
}
