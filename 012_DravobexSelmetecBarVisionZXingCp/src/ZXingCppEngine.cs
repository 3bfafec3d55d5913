using System.Runtime.InteropServices;
using Dravobex.Selmetec.BarVision;
using Dravobex.Selmetec.BarVision.Engines;

namespace Dravobex.Selmetec.BarVision.ZXingCpp;

/// <summary>
/// zxing-cpp adapter — many 1-D and matrix symbologies (Code 128/39/93,
/// ITF, Codabar, QR, DataMatrix, PDF417, Aztec, GS1 DataBar...) but NO
/// MicroPDF/Composite/MaxiCode.
///
/// The native library <c>selmetec-zxingcpp.dll</c> is deployed as
/// <c>zxingcpp\selmetec-zxingcpp.dll</c>; it is pre-loaded from the assembly or
/// application base folder and then resolved by its file name.
/// </summary>
public sealed class ZXingCppEngine : IBarcodeEngineAdapter, IRestoredPixelPolicy, IDisposable
{
    private readonly bool _available;
    private int _disposed;

    /// <summary>
    /// Native library file name.
    /// </summary>
    private const string NativeFileName = "selmetec-zxingcpp.dll";

    /// <summary>
    /// The subfolder (under the assembly and application base folders) holding
    /// <see cref="NativeFileName"/>.
    /// </summary>
    private const string NativeSubfolder = "zxingcpp";

    /// <summary>0 until the first engine construction pre-loads the native DLL.</summary>
    private static int _nativeLoaded;

    [DllImport("kernel32", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern nint LoadLibraryW(string path);

    [DllImport("kernel32", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, BestFitMapping = false)]
    private static extern nint GetProcAddress(nint module, string name);

    [DllImport("selmetec-zxingcpp", EntryPoint = "ZXing_ReaderOptions_new")]
    private static extern nint ZXing_ReaderOptions_new();

    [DllImport("selmetec-zxingcpp", EntryPoint = "ZXing_ReaderOptions_delete")]
    private static extern void ZXing_ReaderOptions_delete(nint opts);

    [DllImport("kernel32", EntryPoint = "GetModuleHandleW", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern nint GetModuleHandleW(string name);

    public ZXingCppEngine() : this(null)
    {
    }

    /// <summary>
    /// Test seam: probes availability against an alternate native directory
    /// (holding <c>zxingcpp\selmetec-zxingcpp.dll</c>) without
    /// touching the shared loader state. <c>null</c> uses the normal resolution path.
    /// </summary>
    internal ZXingCppEngine(string? nativeDirectoryOverride)
    {
        // Any exception from probing, including one rethrown by the blank decode, becomes
        // UnavailableReason instead of escaping the constructor.
        try
        {
            _available = Probe(nativeDirectoryOverride, out var reason);
            if (!_available) UnavailableReason = reason;
        }
        catch (Exception ex) // never throw from construction
        {
            UnavailableReason = ex.GetType().Name + ": " + ex.Message;
            _available = false;
        }
    }

    /// <summary>
    /// Directories probed for the native library:
    /// 1. the assembly's own directory,
    /// 2. the application base folder.
    /// Duplicate folders are skipped.
    /// </summary>
    private static IEnumerable<string> NativeSearchDirectories()
    {
        string? assemblyDirectory = null;
        try
        {
            var location = typeof(ZXingCppEngine).Assembly.Location;
            if (!string.IsNullOrEmpty(location))
                assemblyDirectory = Path.GetDirectoryName(location);
        }
        catch (Exception) { /* path unavailable — fall through to the base folder */ }

        if (!string.IsNullOrEmpty(assemblyDirectory)) yield return assemblyDirectory!;
        var baseDir = AppContext.BaseDirectory;
        // The base folder is skipped when it is the same string as the assembly folder, so a
        // shared folder is probed only once; a differing trailing separator would still yield it
        // twice.
        if (!string.IsNullOrEmpty(baseDir) && baseDir != assemblyDirectory) yield return baseDir;
    }

    // Pre-load the native DLL from the search directories the FIRST time the
    // engine is constructed. Errors never propagate.
    private static void EnsureNativeLoaded()
    {
        // Exchange sets the flag before any load is tried, so only the first caller, across all
        // threads, ever attempts the pre-load; a failed or missing load is never retried here and
        // later calls rely on the by-name fallback.
        if (Interlocked.Exchange(ref _nativeLoaded, 1) != 0) return;

        try
        {
            foreach (var baseDir in NativeSearchDirectories())
            {
                var path = Path.Combine(baseDir, NativeSubfolder, NativeFileName);
                if (File.Exists(path))
                {
                    // LoadLibraryW registers the module under its file name, so
                    // GetModuleHandleW(selmetec-zxingcpp.dll) finds it; the returned handle
                    // is intentionally never freed (kept alive for the process).
                    LoadLibraryW(path);
                    // Stop at the first directory holding the file; the assembly folder wins over
                    // the application base folder.
                    return;
                }
            }
        }
        catch (Exception) { /* resolution is best-effort */ }
    }

    /// <summary>
    /// Resolves the native module. The <paramref name="nativeDirectoryOverride"/> test mode loads
    /// directly from the override folder and consults nothing else;
    /// production first pre-loads via <see cref="EnsureNativeLoaded"/> and then resolves
    /// the registered module by name, falling back to a direct load
    /// (which itself may return <see cref="IntPtr.Zero"/> when no root holds the native).
    /// Never throws.
    /// </summary>
    private static nint ResolveNativeModule(string? nativeDirectoryOverride)
    {
        try
        {
            if (nativeDirectoryOverride is not null)
            {
                var path = Path.Combine(nativeDirectoryOverride, NativeSubfolder, NativeFileName);
                // Test mode never touches the shared flag or the by-name lookup, so a probe
                // against another folder does not load or register anything for the production
                // path beyond this one LoadLibraryW.
                return File.Exists(path) ? LoadLibraryW(path) : IntPtr.Zero;
            }

            EnsureNativeLoaded();
            var handle = GetModuleHandleW(NativeFileName);
            // When the pre-load found nothing, a load by file name lets the normal DLL search
            // order try; it returns zero when that also fails.
            return handle != IntPtr.Zero ? handle : LoadLibraryW(NativeFileName);
        }
        catch (Exception)
        {
            // Corrupt/locked image, bad path chars or an unexpected throw from the
            // loader is "no native" — never propagate.
            return IntPtr.Zero;
        }
    }

    /// <summary>
    /// Verifies the resolved native module belongs to THIS engine by probing one
    /// entry point on it directly (GetProcAddress) — a name collision
    /// (an unrelated <c>selmetec-zxingcpp.dll</c> that loaded first) or a corrupted
    /// deployment leaves the engine unavailable instead of surfacing an
    /// <see cref="EntryPointNotFoundException"/> on first decode. Then runs one
    /// decode on a blank image.
    /// </summary>
    private static bool Probe(string? nativeDirectoryOverride, out string? reason)
    {
        reason = null;
        var module = ResolveNativeModule(nativeDirectoryOverride);
        if (module == IntPtr.Zero)
        {
            reason =
                "zxing-cpp native library (zxingcpp\\selmetec-zxingcpp.dll) not found for this process" +
                (IntPtr.Size == 4
                    ? " (32-bit; zxing-cpp publishes no x86 build)."
                    : ".");
            return false;
        }

        // Checking the export on the resolved handle catches a same-named foreign module before
        // any DllImport call binds to it.
        if (GetProcAddress(module, "ZXing_ReaderOptions_new") == IntPtr.Zero)
        {
            reason =
                "A module named selmetec-zxingcpp.dll loaded but does not export the zxing-cpp C API " +
                "(ZXing_ReaderOptions_new missing) — a name collision or corrupted deployment. The " +
                "engine stays unregistered so decodes cannot crash on EntryPointNotFoundException.";
            return false;
        }

        try
        {
            // First call through the DllImport declarations; this binds "selmetec-zxingcpp" by
            // name, so it can still fail here even though the handle check passed, and the two
            // catches turn that into a reason.
            var opts = ZXing_ReaderOptions_new();
            if (opts != IntPtr.Zero) ZXing_ReaderOptions_delete(opts);
        }
        catch (EntryPointNotFoundException ex)
        {
            reason =
                $"zxing-cpp entry points did not resolve for module name 'selmetec-zxingcpp' ({ex.Message}) — " +
                "a file named selmetec-zxingcpp.dll that is not the zxing-cpp native, or a corrupted deployment.";
            return false;
        }
        catch (DllNotFoundException ex)
        {
            reason =
                $"zxing-cpp native library did not load by name 'selmetec-zxingcpp' ({ex.Message}) — the " +
                "zxingcpp\\selmetec-zxingcpp.dll payload is missing from the deployment.";
            return false;
        }

        // A blank 64x32 white image decoded once through the managed wrapper.
        var pixels = new byte[2048];
        for (int i = 0; i < pixels.Length; i++) pixels[i] = 255;
        var pin = GCHandle.Alloc(pixels, GCHandleType.Pinned);
        global::ZXingCpp.ImageView? view = null;
        try
        {
            // Stride and pixel stride of 0 are passed through; the buffer is pinned so the native
            // side sees a fixed address for the whole read.
            view = new global::ZXingCpp.ImageView(pin.AddrOfPinnedObject(), 64, 32, global::ZXingCpp.ImageFormat.Lum, 0, 0);
            using (var options = new global::ZXingCpp.ReaderOptions())
            {
                options.Formats = global::ZXingCpp.BarcodeFormats.Parse("Code128");
                global::ZXingCpp.BarcodeReader.Read(view, options);
                // Keeps the view reachable until the native read has returned.
                GC.KeepAlive(view);
            }
        }
        catch (Exception)
        {
            // Suppressing the finalizer on failure keeps a half-built view from running native
            // cleanup later; the exception is rethrown, so the constructor's catch records it as
            // the reason.
            if (view is not null) GC.SuppressFinalize(view);
            throw;
        }
        finally
        {
            pin.Free();
        }

        return true;
    }

    public string Name { get; } = NativeSubfolder;

    /// <summary>
    /// The <see cref="Probe"/> failure, or null when the native is reachable.
    /// </summary>
    public string? UnavailableReason { get; private set; }

    // 1-D and matrix symbologies decoded by zxing-cpp.
    public Symbology Supported => Symbology.Code39 |
                                    Symbology.Code93 |
                                    Symbology.Code128 |
                                    Symbology.Codabar |
                                    Symbology.Interleaved2Of5 | Symbology.Itf14 |
                                    Symbology.Ean13 | Symbology.Ean8 |
                                    Symbology.UpcA | Symbology.UpcE |
                                    Symbology.DataBar |
                                    Symbology.QrCode | Symbology.MicroQrCode |
                                    Symbology.DataMatrix | Symbology.Pdf417 | Symbology.Aztec;

    /// <summary>
    /// False when the native is unreachable or once <see cref="Dispose"/> has been called.
    /// </summary>
    public bool IsAvailable => _available && Volatile.Read(ref _disposed) == 0;

    public bool RequiresExclusiveAccess => false;

    public bool TrustedOnRestoredPixels => true;

    public EngineCost Cost => EngineCost.Fast;

    public IReadOnlyList<AdapterRead> Read(GrayImage image, Symbology requested)
    {
        if (image is null) throw new ArgumentNullException(nameof(image));
        // A disposed or unreachable engine answers with an empty list rather than throwing; only a
        // null image throws.
        if (!IsAvailable) return Array.Empty<AdapterRead>();

        // Filter the zxing-cpp format(s) BEFORE decoding so unrequested symbologies cost
        // nothing.
        var formats = ToFormats(requested & Supported);
        if (formats is null) return Array.Empty<AdapterRead>();

        global::ZXingCpp.Barcode[] results;
        global::ZXingCpp.ImageView? view = null;
        try
        {
            // The pixel array is pinned for the whole read and freed in the finally, so it is
            // released even when the decode throws.
            var pin = GCHandle.Alloc(image.ToPackedPixels(), GCHandleType.Pinned);
            try
            {
                view = new global::ZXingCpp.ImageView(pin.AddrOfPinnedObject(), image.Width, image.Height, global::ZXingCpp.ImageFormat.Lum, 0, 0);
                using (var options = new global::ZXingCpp.ReaderOptions())
                {
                    options.Formats = formats;
                    options.TryHarder = true;
                    options.TryRotate = true;
                    options.TryInvert = true;
                    options.TryDownscale = true;
                    options.IsPure = false;
                    // At most 32 symbols are reported per image.
                    options.MaxNumberOfSymbols = 32;
                    results = global::ZXingCpp.BarcodeReader.Read(view, options);
                    GC.KeepAlive(view);
                }
            }
            finally
            {
                pin.Free();
            }
        }
        catch (Exception)
        {
            if (view is not null) GC.SuppressFinalize(view);
            // Any decode failure yields no reads instead of an exception.
            return Array.Empty<AdapterRead>();
        }

        if (results is null || results.Length == 0) return Array.Empty<AdapterRead>();

        var reads = new List<AdapterRead>(results.Length);
        foreach (var result in results)
        {
            try
            {
                // Each result is disposed in the finally, including the ones skipped by continue.
                if (result is null || !result.IsValid || string.IsNullOrEmpty(result.Text)) continue;
                var symbology = FromFormat(result.Format);
                // Results are filtered against the caller's request as well as the mapping, so a
                // format ToFormats added through a shared flag is dropped when its symbology was
                // not requested.
                if (symbology == Symbology.None || (symbology & requested) == Symbology.None) continue;
                reads.Add(new AdapterRead(result.Text, symbology, BoundsOf(result, image)));
            }
            finally
            {
                result?.Dispose();
            }
        }
        return reads;
    }

    // ---- Per-object location projection ----
    // Axis-aligned box around the four corners, clamped to the image; the whole
    // image when the position is unusable.
    private static BarcodeRegion BoundsOf(global::ZXingCpp.Barcode result, GrayImage image)
    {
        try
        {
            var position = result.Position;
            int minX = Math.Min(Math.Min(position.TopLeft.X, position.TopRight.X), Math.Min(position.BottomLeft.X, position.BottomRight.X));
            int maxX = Math.Max(Math.Max(position.TopLeft.X, position.TopRight.X), Math.Max(position.BottomLeft.X, position.BottomRight.X));
            int minY = Math.Min(Math.Min(position.TopLeft.Y, position.TopRight.Y), Math.Min(position.BottomLeft.Y, position.BottomRight.Y));
            int maxY = Math.Max(Math.Max(position.TopLeft.Y, position.TopRight.Y), Math.Max(position.BottomLeft.Y, position.BottomRight.Y));
            int x = Math.Max(0, minX);
            int y = Math.Max(0, minY);
            // Width spans at least one pixel and never runs past the right edge. Example: corners
            // at x 90..130 on a 100-wide image give x = 90 and width = min(100 - 90, 40) = 10.
            int width = Math.Min(image.Width - x, Math.Max(1, maxX - minX));
            int height = Math.Min(image.Height - y, Math.Max(1, maxY - minY));
            // Reached when the box starts at or beyond the right or bottom edge; the whole image
            // is returned instead.
            if (width <= 0 || height <= 0)
                return new BarcodeRegion(0, 0, image.Width, image.Height, 0d);
            return new BarcodeRegion(x, y, width, height, 0d);
        }
        catch (Exception)
        {
            return new BarcodeRegion(0, 0, image.Width, image.Height, 0d);
        }
    }

    private static global::ZXingCpp.BarcodeFormats? ToFormats(Symbology symbologies)
    {
        var names = new List<string>(16);
        Add(Symbology.Code39, "Code39");
        Add(Symbology.Code93, "Code93");
        Add(Symbology.Code128, "Code128");
        Add(Symbology.Codabar, "Codabar");
        // Both Itf and Itf14 request the single "ITF" format; results map back only to Itf, so a
        // request for Itf14 alone finds nothing after the filter in Read.
        Add(Symbology.Interleaved2Of5 | Symbology.Itf14, "ITF");
        Add(Symbology.Ean13, "EAN-13");
        Add(Symbology.Ean8, "EAN-8");
        Add(Symbology.UpcA, "UPC-A");
        Add(Symbology.UpcE, "UPC-E");
        // GS1Databar requests all four DataBar variants, and FromFormat maps each one back to
        // GS1Databar.
        Add(Symbology.DataBar, "DataBar");
        Add(Symbology.DataBar, "DataBarExpanded");
        Add(Symbology.DataBar, "DataBarExpandedStacked");
        Add(Symbology.DataBar, "DataBarLimited");
        Add(Symbology.QrCode, "QRCode");
        Add(Symbology.MicroQrCode, "MicroQRCode");
        Add(Symbology.DataMatrix, "DataMatrix");
        Add(Symbology.Pdf417, "PDF417");
        Add(Symbology.Aztec, "Aztec");

        if (names.Count == 0) return null;
        // Formats are joined with "|" for Parse; a parse failure returns null, which Read treats
        // as nothing to decode.
        try { return global::ZXingCpp.BarcodeFormats.Parse(string.Join("|", names)); }
        catch (Exception) { return null; }

        void Add(Symbology flag, string name)
        {
            if ((symbologies & flag) != 0) names.Add(name);
        }
    }

    /// <summary>
    /// zxing-cpp <c>BarcodeFormat</c> → symbology. Normalizes the
    /// enum name (<c>EAN-13</c> → <c>EAN13</c>), then
    /// maps. Unknown / non-barcode → <see cref="Symbology.None"/>.
    /// </summary>
    private static Symbology FromFormat(global::ZXingCpp.BarcodeFormat format)
    {
        switch (Normalize(format.ToString()))
        {
            case "CODE39": return Symbology.Code39;
            case "CODE93": return Symbology.Code93;
            case "CODE128": return Symbology.Code128;
            case "CODABAR": return Symbology.Codabar;
            case "ITF": return Symbology.Interleaved2Of5;
            case "EAN13": return Symbology.Ean13;
            case "EAN8": return Symbology.Ean8;
            case "UPCA": return Symbology.UpcA;
            case "UPCE": return Symbology.UpcE;
            case "DATABAR":
            case "DATABAREXPANDED":
            case "DATABAREXPANDEDSTACKED":
            case "DATABARLIMITED": return Symbology.DataBar;
            case "QRCODE": return Symbology.QrCode;
            case "MICROQRCODE":
            // rMQR results also map to MicroQr, though ToFormats never requests that format.
            case "RMQRCODE": return Symbology.MicroQrCode;
            case "DATAMATRIX": return Symbology.DataMatrix;
            case "PDF417": return Symbology.Pdf417;
            case "AZTEC": return Symbology.Aztec;
            default: return Symbology.None;
        }
    }

    /// <summary>Uppercase + strip spaces/dashes/underscores (zxing-cpp enum names).</summary>
    private static string Normalize(string name)
    {
        if (string.IsNullOrEmpty(name)) return string.Empty;
        // e.g. "EAN-13" → "EAN13", "Data Matrix" → "DATAMATRIX".
        Span<char> buf = stackalloc char[name.Length];
        int n = 0;
        foreach (var ch in name)
        {
            switch (ch)
            {
                case ' ':
                case '-':
                case '_':
                    continue;
                default:
                    buf[n++] = char.ToUpperInvariant(ch);
                    break;
            }
        }
        return buf[..n].ToString();
    }

    // ---- Engine lifecycle ----

    public void Dispose()
    {
        // Nothing native to free; only the flag flips, which makes the engine unavailable.
        Interlocked.Exchange(ref _disposed, 1);
    }
}
