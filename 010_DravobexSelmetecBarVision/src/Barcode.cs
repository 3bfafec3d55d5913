/*
 * Models one decoded barcode and its pixel location as immutable values. The Barcode constructor
 * normalizes optional inputs, turning a null source into an empty string and null alternates into
 * an empty array, so readers never see null there. Matches compares a candidate against the main
 * value and the alternate values. BarcodeRegion is a value type with field-wise equality and an
 * area test that tells whether a region spans nearly the whole image.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>One detected barcode. Consumers build these through <see cref="Create"/> or read them from a result.</summary>
    public sealed class Barcode
    {
        internal Barcode(string value, Symbology symbology, BarcodeRegion region, ConfidenceLevel confidence, string source, IReadOnlyList<string> alternateValues, bool isUnlocalized = false)
        {
            Value = value ?? throw new ArgumentNullException(nameof(value));
            Symbology = symbology;
            Region = region;
            Confidence = confidence;
            Source = source ?? string.Empty;
            AlternateValues = alternateValues ?? Array.Empty<string>();
            IsUnlocalized = isUnlocalized;
        }

        /// <summary>Build a barcode for a consumer's own test doubles or shims.</summary>
        public static Barcode Create(string value, Symbology symbology, BarcodeRegion region, ConfidenceLevel confidence = ConfidenceLevel.High, string source = "synthetic", IReadOnlyList<string> alternateValues = null, bool isUnlocalized = false)
            => new Barcode(value, symbology, region, confidence, source, alternateValues, isUnlocalized);

        public string Value { get; }
        public Symbology Symbology { get; }
        public BarcodeRegion Region { get; }
        /// <summary>True for a barcode that was not localized.</summary>
        public bool IsUnlocalized { get; }
        public ConfidenceLevel Confidence { get; }
        public string Source { get; }
        public IReadOnlyList<string> AlternateValues { get; }

        /// <summary>
        /// Comparison is ordinal, so case and culture differences count as mismatches. The primary
        /// value is tried before each alternate in list order, and a null candidate never matches.
        /// </summary>
        public bool Matches(string candidate)
        {
            if (candidate is null) return false;
            if (string.Equals(Value, candidate, StringComparison.Ordinal)) return true;
            for (int i = 0; i < AlternateValues.Count; i++)
                if (string.Equals(AlternateValues[i], candidate, StringComparison.Ordinal)) return true;
            return false;
        }

        public override string ToString() => $"{Symbology}: {Value}";
    }

    /// <summary>A barcode's location, in source-image pixels.</summary>
    public readonly struct BarcodeRegion : IEquatable<BarcodeRegion>
    {
        public BarcodeRegion(int x, int y, int width, int height, double rotationDegrees = 0d)
        {
            X = x; Y = y; Width = width; Height = height; RotationDegrees = rotationDegrees;
        }

        public int X { get; }
        public int Y { get; }
        public int Width { get; }
        public int Height { get; }
        public double RotationDegrees { get; }

        /// <summary>True when the region has no positive width or height, as for the <c>default</c> value.</summary>
        public bool IsEmpty => Width <= 0 || Height <= 0;

        /// <summary>True when the region covers at least 95% of the source image.</summary>
        public bool CoversMostOf(int imageWidth, int imageHeight)
        {
            // Empty regions and non-positive image sizes return false before any area is computed.
            if (IsEmpty || imageWidth <= 0 || imageHeight <= 0) return false;
            long regionArea = (long)Width * Height;
            long imageArea = (long)imageWidth * imageHeight;
            // Areas are widened to long so that large images cannot overflow, and the 95% test is
            // done in integers. A 95x100 region on a 100x100 image gives 950000 >= 950000, which
            // is true, while a 94x100 region gives 940000, which is false.
            return regionArea * 100 >= imageArea * 95;
        }

        /// <summary>
        /// Rotation is compared with double.Equals, which treats two NaN values as equal, keeping
        /// Equals consistent with GetHashCode.
        /// </summary>
        public bool Equals(BarcodeRegion other)
            => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height
               && RotationDegrees.Equals(other.RotationDegrees);

        public override bool Equals(object obj) => obj is BarcodeRegion other && Equals(other);
        public override int GetHashCode() => (((X * 397 ^ Y) * 397 ^ Width) * 397 ^ Height) * 397 ^ RotationDegrees.GetHashCode();
        public static bool operator ==(BarcodeRegion a, BarcodeRegion b) => a.Equals(b);
        public static bool operator !=(BarcodeRegion a, BarcodeRegion b) => !a.Equals(b);

        /// <summary>
        /// Rotation is left out, so regions that differ only in angle print the same text.
        /// </summary>
        public override string ToString() => $"({X},{Y}) {Width}x{Height}";
    }
}
