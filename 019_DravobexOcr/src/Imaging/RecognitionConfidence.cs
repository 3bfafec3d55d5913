using System;

namespace Dravobex.Ocr.Imaging
{
    public static class RecognitionConfidence
    {
        /// <summary>
        /// Minimum per-instance recognition confidence score
        /// </summary>
        public const float MinimumConfidenceScore = 0;
        
        /// <summary>
        /// Maximum per-instance recognition confidence score
        /// </summary>
        public const float MaximumConfidenceScore = 1;

        /// <remarks>Persisted as 0..100.</remarks>
        /// <inheritdoc cref="Dravobex.Ocr.Imaging.Recognition.DocumentRecognition.Document.GetInstanceConfidenceScore(DocumentInstanceType)"/>
        public static float ScoreToPercentage(float confidenceScore)
            => Dravobex.Ocr.Imaging.Recognition.Math.DecimalToPercentage(confidenceScore);

        public static float PercentageToScore(float percentage)
            => Dravobex.Ocr.Imaging.Recognition.Math.PercentageToDecimal(percentage);
    }
}
