/*
 * Holds the decode settings as plain mutable properties whose setters accept any value. Range and
 * null checks happen only when Validate is called, which throws on the first broken rule in a
 * fixed order. Clone builds a new instance with every property copied, so later edits to the
 * original do not reach the copy. The Logger reference is shared between both instances.
 */
using System;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>Decode configuration. <see cref="Clone"/> takes a snapshot of it.</summary>
    public sealed class BarVisionOptions
    {
        private int _maxImagePixels = 300000000;
        private TimeSpan _pageTimeout = TimeSpan.FromSeconds(30d);
        /// <summary>
        /// Read once per instance at construction, so the default follows the processor count of
        /// the machine running the code.
        /// </summary>
        private int _maxDegreeOfParallelism = Environment.ProcessorCount;
        private int _maxBarcodesPerPage = 64;

        public DecodeProfile Profile { get; set; } = DecodeProfile.Balanced;
        public Symbology Symbologies { get; set; } = Symbology.All;

        /// <summary>Optional source-image crop in source pixels. Null decodes the full image.</summary>
        public BarcodeRegion? RegionOfInterest { get; set; }

        public TimeSpan PageTimeout { get => _pageTimeout; set => _pageTimeout = value; }
        public int MaxImagePixels { get => _maxImagePixels; set => _maxImagePixels = value; }
        public int MaxBarcodesPerPage { get => _maxBarcodesPerPage; set => _maxBarcodesPerPage = value; }
        public int MaxDegreeOfParallelism { get => _maxDegreeOfParallelism; set => _maxDegreeOfParallelism = value; }

        public bool CollectTrace { get; set; }

        public ConfidenceLevel MinimumConfidence { get; set; }

        /// <summary>Whether <see cref="Barcode.AlternateValues"/> is populated. On by default.</summary>
        public bool IncludeAlternateValues { get; set; } = true;

        public bool AllowValuesInLogs { get; set; }

        public bool? EnableRestoration { get; set; }

        /// <summary>Separate cap for the restoration stage. Must be positive when set.</summary>
        public TimeSpan? RestorationBudget { get; set; }

        /// <summary>Defaults to <see cref="NullLogger.Instance"/>; must not be null when passed to <see cref="Validate"/>.</summary>
        public IBarVisionLogger Logger { get; set; } = NullLogger.Instance;

        /// <summary>
        /// RegionOfInterest and the TimeSpan values are structs and are copied by value. The logger
        /// object itself is not duplicated, so the copy and the original write to the same one.
        /// </summary>
        public BarVisionOptions Clone() => new BarVisionOptions
        {
            Profile = Profile,
            Symbologies = Symbologies,
            RegionOfInterest = RegionOfInterest,
            PageTimeout = PageTimeout,
            MaxImagePixels = MaxImagePixels,
            MaxBarcodesPerPage = MaxBarcodesPerPage,
            MaxDegreeOfParallelism = MaxDegreeOfParallelism,
            CollectTrace = CollectTrace,
            MinimumConfidence = MinimumConfidence,
            IncludeAlternateValues = IncludeAlternateValues,
            EnableRestoration = EnableRestoration,
            RestorationBudget = RestorationBudget,
            Logger = Logger,
            AllowValuesInLogs = AllowValuesInLogs,
        };

        /// <summary>Throws <see cref="ArgumentException"/> for an invalid configuration.</summary>
        public void Validate()
        {
            // Checks run top to bottom and the first failure throws, so a configuration with
            // several problems reports only the earliest one. For example, a None symbology set is
            // reported before a zero PageTimeout.
            if (Symbologies == Symbology.None)
                throw new ArgumentException($"{nameof(Symbologies)} is {nameof(Symbology.None)}, so no barcode could ever be reported. Use {nameof(Symbology)}.{nameof(Symbology.All)}, or name the symbologies your documents carry.", nameof(Symbologies));
            if (PageTimeout <= TimeSpan.Zero)
                throw new ArgumentException($"{nameof(PageTimeout)} must be positive (got {PageTimeout}).", nameof(PageTimeout));
            // A null budget passes, and only a set value of zero or below is rejected: 00:00:00
            // throws, while null means no separate cap.
            if (RestorationBudget is { } budget && budget <= TimeSpan.Zero)
                throw new ArgumentException($"{nameof(RestorationBudget)} must be positive when set (got {budget}). Use {nameof(EnableRestoration)} = false to switch the stage off, or null for no separate cap.", nameof(RestorationBudget));
            if (MaxImagePixels <= 0)
                throw new ArgumentException($"{nameof(MaxImagePixels)} must be positive (got {MaxImagePixels}).", nameof(MaxImagePixels));
            if (MaxBarcodesPerPage <= 0)
                throw new ArgumentException($"{nameof(MaxBarcodesPerPage)} must be positive (got {MaxBarcodesPerPage}).", nameof(MaxBarcodesPerPage));
            if (MaxDegreeOfParallelism <= 0)
                throw new ArgumentException($"{nameof(MaxDegreeOfParallelism)} must be positive (got {MaxDegreeOfParallelism}).", nameof(MaxDegreeOfParallelism));
            // Size is tested before origin, so a region such as (-5,0) 0x10 is reported for its
            // zero width rather than its negative X. Coordinates are only checked for sign here.
            if (RegionOfInterest is { } roi && (roi.Width <= 0 || roi.Height <= 0))
                throw new ArgumentException($"{nameof(RegionOfInterest)} must have positive width and height (got {roi}).", nameof(RegionOfInterest));
            if (RegionOfInterest is { } roiOrigin && (roiOrigin.X < 0 || roiOrigin.Y < 0))
                throw new ArgumentException($"{nameof(RegionOfInterest)} must not have negative origin (got {roiOrigin}).", nameof(RegionOfInterest));
            // The setter accepts null despite the non-null default, so this is where a null logger
            // is caught.
            if (Logger is null)
                throw new ArgumentException($"{nameof(Logger)} must not be null; use {nameof(NullLogger)}.{nameof(NullLogger.Instance)} to disable logging.", nameof(Logger));
        }
    }
}
