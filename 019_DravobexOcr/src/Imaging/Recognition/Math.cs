namespace Dravobex.Ocr.Imaging.Recognition
{
    /// <summary>
    /// Conversions between confidence scores (0..1) and the percentages (0..100) they are persisted as.
    /// </summary>
    public static class Math
    {
        public static float DecimalToPercentage(float value)
        {
            return value * 100f;
        }

        public static float PercentageToDecimal(float percentage)
        {
            return percentage / 100f;
        }
    }
}
