using System;
using System.Collections.Generic;

namespace Dravobex.Selmetec.BarVision.Integration
{
    /// <summary>
    /// Selects a barcode near an expected location. Position and distance
    /// are measured in inches and converted with the supplied scan DPI.
    /// </summary>
    public static class ZonalSelector
    {
        /// <summary>
        /// Returns the qualifying barcode whose top-left result point is nearest
        /// the expected zone. A result outside the allowed tolerance is rejected.
        /// </summary>
        public static Barcode Select(
            IReadOnlyList<Barcode> barcodes,
            RecognitionZone zone,
            float horizontalDpi,
            float verticalDpi)
        {
            if (barcodes == null) throw new ArgumentNullException(nameof(barcodes));
            if (zone == null) throw new ArgumentNullException(nameof(zone));
            // A missing or non-positive DPI falls back to 200 so inch measurements still convert
            // to pixels.
            if (horizontalDpi <= 0f) horizontalDpi = 200f;
            if (verticalDpi <= 0f) verticalDpi = 200f;

            // Truncates toward zero; at 200 DPI a zone 1.5 inches from the left gives an expected
            // X of 300 pixels.
            int expectedX = (int)((float)zone.LeftInches * horizontalDpi);
            int expectedY = (int)((float)zone.TopInches * verticalDpi);
            int toleranceX = (int)(horizontalDpi * (float)zone.HorizontalToleranceInches);
            int toleranceY = (int)(verticalDpi * (float)zone.VerticalToleranceInches);

            Barcode selected = null;
            double bestDistance = double.MaxValue;
            // Tracks qualifying barcodes regardless of tolerance so the single-unlocalized
            // fallback below can apply.
            Barcode onlyQualifying = null; int qualifyingCount = 0;
            foreach (Barcode barcode in barcodes)
            {
                if (barcode == null) continue;
                // Symbology acts as a flag mask; None accepts every symbology.
                if (zone.Symbology != Symbology.None && (barcode.Symbology & zone.Symbology) == 0) continue;
                qualifyingCount++; onlyQualifying = barcode;
                int deltaX = Math.Abs(expectedX - barcode.Region.X);
                int deltaY = Math.Abs(expectedY - barcode.Region.Y);
                // Tolerance is checked per axis, so the accepted area is a rectangle, and only
                // then is the straight-line distance compared.
                if (deltaX > toleranceX || deltaY > toleranceY) continue;

                double distance = Math.Sqrt((double)deltaX * deltaX + (double)deltaY * deltaY);
                // Strict less-than keeps the earliest barcode when two are equally near.
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    selected = barcode;
                }
            }

            // When nothing lies within tolerance but exactly one barcode
            // qualifies and it has no location, that barcode is accepted.
            if (selected == null && qualifyingCount == 1 && onlyQualifying.IsUnlocalized) selected = onlyQualifying;
            if (selected == null) return null;
            // Length limits apply after selection, so a too-short nearest barcode yields null
            // instead of the next candidate; zero disables a limit.
            if (zone.MinimumLength > 0 && selected.Value.Length < zone.MinimumLength) return null;
            if (zone.MaximumLength > 0 && selected.Value.Length > zone.MaximumLength) return null;
            return selected;
        }
    }

    /// <summary>A single forward-scan recognition zone in inches from the scan origin.</summary>
    public sealed class RecognitionZone
    {
        public decimal LeftInches { get; set; }
        public decimal TopInches { get; set; }
        public Symbology Symbology { get; set; }
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }
        /// <summary>
        /// One inch of tolerance on each axis by default.
        /// </summary>
        public decimal HorizontalToleranceInches { get; set; } = 1.0m;
        public decimal VerticalToleranceInches { get; set; } = 1.0m;
    }
}
