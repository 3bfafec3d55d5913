namespace Dravobex.ContentCentral.WebUI.AppCode.Diagnostics
{
    /// <summary>A source present in, or deliberately excluded from, a bundle.</summary>
    public sealed class DiagnosticsSourceInfo
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Bound holds a text description of the source's size or scope limit.
        /// </summary>
        public string Bound { get; set; }
        /// <summary>
        /// Included tells apart a source that is present in the bundle from one that was
        /// deliberately excluded.
        /// </summary>
        public bool Included { get; set; }
    }

    /// <summary>What the UI shows before the user downloads.</summary>
    public sealed class DiagnosticsPreview
    {
        /// <summary>
        /// Both lists start out empty rather than null, so callers can add to them directly.
        /// </summary>
        public System.Collections.Generic.List<DiagnosticsSourceInfo> Included { get; set; }
            = new System.Collections.Generic.List<DiagnosticsSourceInfo>();
        public System.Collections.Generic.List<DiagnosticsSourceInfo> Excluded { get; set; }
            = new System.Collections.Generic.List<DiagnosticsSourceInfo>();
        public string ScrubNotice { get; set; }
        /// <summary>
        /// This is meant to hold the SecretScrubber category list, so the preview matches what is
        /// actually redacted.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<string> ScrubbedCategories { get; set; }
    }

    /// <summary>Options for building the support bundle.</summary>
    public sealed class DiagnosticsBundleOptions
    {
        /// <summary>Pre-fetched Health DTO JSON, or null to omit.</summary>
        public string HealthSnapshotJson { get; set; }

        /// <summary>IIS log directory, or null to omit.</summary>
        public string IisLogDirectory { get; set; }
    }

    public sealed class DiagnosticsManifestEntry
    {
        /// <summary>
        /// Each manifest entry records what happened to one source, with Status and an optional
        /// Detail explaining it.
        /// </summary>
        public string Source { get; set; }
        public string Status { get; set; }
        public string Detail { get; set; }
    }

    public sealed class DiagnosticsBundleResult
    {
        /// <summary>
        /// The finished zip archive held in memory; FileName is the suggested download name.
        /// </summary>
        public byte[] ZipBytes { get; set; }
        public string FileName { get; set; }
        public System.Collections.Generic.List<DiagnosticsManifestEntry> Manifest { get; set; }
    }
}
