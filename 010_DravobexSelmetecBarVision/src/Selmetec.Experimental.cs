using System;
using System.Collections.Generic;
using System.IO;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// Restores an image before it is decoded.
    /// </summary>
    public interface IImageRestorer
    {
        string Name { get; }
        bool IsAvailable { get; }
        GrayImage Restore(GrayImage image);
    }

    /// <summary>Turns an encoded image stream into grayscale pages.</summary>
    public interface IImageCodec
    {
        string Name { get; }
        bool CanDecode(Stream stream, string fileNameHint);
        IEnumerable<GrayImage> Decode(Stream stream, string fileNameHint);
    }

    /// <summary>How severe a diagnostic message is.</summary>
    public enum BarVisionLogLevel
    {
        Trace,
        Debug,
        Information,
        Warning,
        Error
    }

    /// <summary>A barcode symbology. Flags — combine with <c>|</c>.</summary>
    [Flags]
    public enum Symbology : long
    {
        None = 0,
        Code39 = 1L << 0,
        Code128 = 1L << 1,
        Code93 = 1L << 2,
        Codabar = 1L << 3,
        Interleaved2Of5 = 1L << 4,
        /// <summary>Industrial 2 of 5, read by BarVision's own two-width decoder.</summary>
        Industrial2Of5 = 1L << 5,
        /// <summary>ITF-14, the carton barcode printed on shipping labels.</summary>
        Itf14 = 1L << 6,
        /// <summary>MSI / Plessey, read by BarVision's own two-width decoder.</summary>
        Msi = 1L << 7,
        /// <summary>Code 11, from the same two-width family.</summary>
        Code11 = 1L << 8,
        Ean13 = 1L << 9,
        Ean8 = 1L << 10,
        UpcA = 1L << 11,
        UpcE = 1L << 12,
        DataBar = 1L << 13,
        /// <summary>
        /// Bits 14 to 19 and 23 to 29 are unassigned.
        /// </summary>
        Postnet = 1L << 20,
        Planet = 1L << 21,
        IntelligentMail = 1L << 22,
        QrCode = 1L << 30,
        MicroQrCode = 1L << 31,
        /// <summary>
        /// Bits 32 and above do not fit in an int, which is why the enum is based on long.
        /// </summary>
        DataMatrix = 1L << 32,
        Pdf417 = 1L << 33,
        Aztec = 1L << 34,

        /// <summary>
        /// This includes the three two-width symbologies, but BusinessDocuments does not. When only
        /// that set is requested, TwoWidthEngine skips every spec.
        /// </summary>
        AllLinear = Code39 | Code128 | Code93 | Codabar | Interleaved2Of5 | Industrial2Of5 | Itf14
                  | Msi | Code11 | Ean13 | Ean8 | UpcA | UpcE | DataBar,
        AllPostal = Postnet | Planet | IntelligentMail,
        AllMatrix = QrCode | MicroQrCode | DataMatrix | Pdf417 | Aztec,

        /// <summary>
        /// All is exactly the union of the three group masks, so a new member is in All only if it
        /// is added to its group.
        /// </summary>
        All = AllLinear | AllPostal | AllMatrix,

        /// <summary>The linear symbologies most common on business documents.</summary>
        BusinessDocuments = Code39 | Code128 | Code93 | Codabar | Interleaved2Of5
    }

    /// <summary>
    /// A bridge to the host application's diagnostic logger, declared locally so this assembly
    /// carries no compile-time dependency on any host code base. Implementations must be
    /// thread safe.
    /// </summary>
    public interface IBarVisionLogger
    {
        bool IsEnabled(BarVisionLogLevel level);

        /// <param name="message">A fixed string chosen by BarVision, never the caller's data.</param>
        void Log(BarVisionLogLevel level, string message, Exception exception);
    }
}
namespace Dravobex.Selmetec.BarVision.Engines
{
    /// <summary>
    /// Whether an engine's reads on restored pixels may be returned to callers.
    /// </summary>
    public interface IRestoredPixelPolicy
    {
        bool TrustedOnRestoredPixels { get; }
    }

    /// <summary>
    /// A decoder built into BarVision.
    /// </summary>
    internal interface IBarcodeEngine
    {
        string Name { get; }
        Symbology Supported { get; }
        bool IsAvailable { get; }
        bool RequiresExclusiveAccess { get; }
        EngineCost Cost { get; }
        bool LocatesOwnBarcodes { get; }
        IReadOnlyList<EngineRead> Read(GrayImage image, EngineContext context);
    }

    // Repeat of IBarcodeEngineAdapter; the fuller copy in Engines/AdapterBridge.cs is built instead.
#if false
    /// <summary>
    /// The boundary between BarVision and a pluggable decoding engine.
    /// </summary>
    public interface IBarcodeEngineAdapter
    {
        string Name { get; }
        Symbology Supported { get; }
        /// <summary>
        /// When this is false, SupportBundle reads a string property named UnavailableReason from
        /// the implementing type by reflection, if one exists.
        /// </summary>
        bool IsAvailable { get; }
        bool RequiresExclusiveAccess { get; }
        EngineCost Cost { get; }

        /// <summary>Reads everything in the image of the requested symbologies.</summary>
        System.Collections.Generic.IReadOnlyList<AdapterRead> Read(GrayImage image, Symbology requested);
    }
#endif

    public enum EngineCost
    {
        Fast,
        Heavy
    }
}
