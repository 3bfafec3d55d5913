namespace Dravobex.Selmetec.BarVision.Engines;


/// <summary>
/// One barcode observation produced by an engine, in pipeline-internal form:
/// the decoded value, its symbology, the region it was found in, the
/// confidence, the producing engine and how many readings supported it.
/// </summary>
internal sealed class EngineRead
{
    /// <param name="isRestorationSourced">
    /// Whether the pixels that support this decode were recovered by image
    /// restoration rather than read directly. Defaults to false.
    /// </param>
    internal EngineRead(string value, Symbology symbology, BarcodeRegion region,
                        ConfidenceLevel confidence, string source,
                        int corroboration = 1,
                        bool isRestorationSourced = false)
    {
        Value             = value;
        Symbology         = symbology;
        Region            = region;
        Confidence        = confidence;
        Source            = source;
        // A count of 1 means a single reading; the Code 39 engine passes its agreement count, at
        // least 2 for full-stream reads and 4 for trimmed ones.
        Corroboration     = corroboration;
        IsRestorationSourced = isRestorationSourced;
    }

    /// <summary>
    /// Number of independent readings that supported this result.
    /// </summary>
    internal int Corroboration { get; }

    /// <summary>
    /// The decoded text, already stripped of framing asterisks and of the trimmed-window marker by
    /// the engine.
    /// </summary>
    internal string Value { get; }

    internal Symbology Symbology { get; }

    internal BarcodeRegion Region { get; }

    internal ConfidenceLevel Confidence { get; }

    internal string Source { get; }

    /// <summary>
    /// Fixed at construction; nothing in this class changes it.
    /// </summary>
    internal bool IsRestorationSourced { get; }
}
