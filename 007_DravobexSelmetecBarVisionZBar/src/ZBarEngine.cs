/*
 * Wraps the native ZBar library as a barcode engine adapter. The constructor loads the native DLL
 * once per process from a zbar/<arch> folder. It then sets up a thread-local factory that creates
 * and configures one ZBar image scanner per calling thread and records each handle in a shared
 * list. Read checks availability and the requested symbologies, counts itself as in flight, and
 * hands the thread's scanner to ScanCore. ScanCore pins the image's packed 8-bit pixels, wraps
 * them in a native Y800 image, scans, and turns each symbol into an AdapterRead with text, mapped
 * symbology and a bounding region. Dispose sets a flag, waits up to a time bound for in-flight
 * reads to reach zero, then destroys every recorded scanner.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Dravobex.Selmetec.BarVision;
using Dravobex.Selmetec.BarVision.Engines;

namespace Dravobex.Selmetec.BarVision.ZBar
{
    /// <summary>
    /// Availability is decided once, in the constructor, by trying to create a scanner on the
    /// constructing thread. After Dispose it reads as false.
    /// </summary>
    public sealed class ZBarEngine : IBarcodeEngineAdapter, IRestoredPixelPolicy, IDisposable
    {
        /// <summary>
        /// Every DllImport below binds to this name. EnsureNativeLoaded loads libzbar-0.dll by full
        /// path before any of these imports is first called.
        /// </summary>
        private const string Library = "libzbar-0";
        private const int ZBAR_NONE = 0;
        private const int ZBAR_EAN8 = 8, ZBAR_UPCE = 9, ZBAR_ISBN10 = 10, ZBAR_UPCA = 12,
                          ZBAR_EAN13 = 13, ZBAR_ISBN13 = 14, ZBAR_I25 = 25, ZBAR_DATABAR = 34,
                          ZBAR_DATABAR_EXP = 35, ZBAR_CODABAR = 38, ZBAR_CODE39 = 39, ZBAR_PDF417 = 57,
                          ZBAR_QRCODE = 64, ZBAR_SQCODE = 80, ZBAR_CODE93 = 93, ZBAR_CODE128 = 128;
        /// <summary>
        /// Density 1 on both axes makes the scanner scan every pixel column and row, not every Nth
        /// one.
        /// </summary>
        private const int ZBAR_CFG_ENABLE = 0, ZBAR_CFG_X_DENSITY = 0x100, ZBAR_CFG_Y_DENSITY = 0x101;

        /// <summary>
        /// Holds one scanner handle per thread. The value is IntPtr.Zero on a thread where creation
        /// failed, and Read then returns no results there.
        /// </summary>
        private readonly ThreadLocal<IntPtr> _perThread;
        /// <summary>
        /// Counts Read calls between their increment and decrement. Dispose polls it before
        /// destroying scanners.
        /// </summary>
        private int _inFlight;
        private readonly bool _available;
        /// <summary>
        /// Holds 0 or 1. Dispose sets it exactly once through Interlocked.Exchange.
        /// </summary>
        private int _disposed;
        /// <summary>
        /// Static and set to 1 by the first EnsureNativeLoaded call, whatever the outcome, so later
        /// engine instances in the same process never retry the load.
        /// </summary>
        private static int _nativeLoaded;
        /// <summary>
        /// Static message from the last failed load step. The constructor uses it as
        /// UnavailableReason when scanner creation yields a null handle.
        /// </summary>
        private static string NativeLoadFailure;

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern IntPtr zbar_image_scanner_create();
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern void zbar_image_scanner_destroy(IntPtr scanner);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern int zbar_image_scanner_set_config(IntPtr scanner, int symbology, int config, int value);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern IntPtr zbar_image_create();
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern void zbar_image_destroy(IntPtr image);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern void zbar_image_set_format(IntPtr image, uint format);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern void zbar_image_set_size(IntPtr image, uint width, uint height);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern void zbar_image_set_data(IntPtr image, IntPtr data, uint length, IntPtr cleanup);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern int zbar_scan_image(IntPtr scanner, IntPtr image);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern IntPtr zbar_image_first_symbol(IntPtr image);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern IntPtr zbar_symbol_next(IntPtr symbol);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern int zbar_symbol_get_type(IntPtr symbol);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern IntPtr zbar_symbol_get_data(IntPtr symbol);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern uint zbar_symbol_get_data_length(IntPtr symbol);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern uint zbar_symbol_get_loc_size(IntPtr symbol);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern int zbar_symbol_get_loc_x(IntPtr symbol, uint index);
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)] private static extern int zbar_symbol_get_loc_y(IntPtr symbol, uint index);

        /// <summary>
        /// Every scanner handle created by any thread, guarded by _createdLock. Dispose destroys
        /// and clears them all.
        /// </summary>
        private readonly List<IntPtr> _created = new List<IntPtr>();
        private readonly object _createdLock = new object();

        // FourCC 'Y800' - a single 8-bit luminance plane.
        private static readonly uint Y800 = (uint)'Y' | ((uint)'8' << 8) | ((uint)'0' << 16) | ((uint)'0' << 24);

        public ZBarEngine()
        {
            EnsureNativeLoaded();

            // The factory runs lazily, the first time each thread reads Value. A
            // DllNotFoundException or other failure from zbar_image_scanner_create is caught here
            // and becomes IntPtr.Zero.
            _perThread = new ThreadLocal<IntPtr>(() =>
            {
                IntPtr scanner;

                try
                {
                    scanner = zbar_image_scanner_create();
                }
                catch (Exception)
                {
                    return IntPtr.Zero;
                }

                if (scanner == IntPtr.Zero)
                    return IntPtr.Zero;

                // The scanner is configured before it is recorded and returned, so no thread ever
                // scans with an unconfigured handle.
                Configure(scanner);

                lock (_createdLock)
                    _created.Add(scanner);

                return scanner;
            });

            try
            {
                // Reading Value runs the factory on the constructing thread as a probe. Because
                // the factory swallows creation exceptions, a missing library normally ends up
                // here with NativeLoadFailure, not in the catch below.
                _available = _perThread.Value != IntPtr.Zero;
                if (!_available) UnavailableReason = NativeLoadFailure
                    ?? "zbar_image_scanner_create returned null.";
            }
            catch (Exception e)
            {
                // Produces text such as "DllNotFoundException loading libzbar for a 64-bit
                // process: …", with the bitness taken from IntPtr.Size.
                UnavailableReason = $"{e.GetType().Name} loading libzbar for a " +
                                    $"{(IntPtr.Size == 8 ? "64" : "32")}-bit process: {e.Message}";
                _available = false;
            }
        }

        private static void Configure(IntPtr scanner)
        {
            // ZBAR_NONE as the symbology applies each setting to every symbology the scanner
            // supports.
            zbar_image_scanner_set_config(scanner, ZBAR_NONE, ZBAR_CFG_ENABLE, 1);
            zbar_image_scanner_set_config(scanner, ZBAR_NONE, ZBAR_CFG_X_DENSITY, 1);
            zbar_image_scanner_set_config(scanner, ZBAR_NONE, ZBAR_CFG_Y_DENSITY, 1);
        }

        public string Name => "zbar";
        public string UnavailableReason { get; private set; }
        public Symbology Supported =>
            Symbology.Code39 | Symbology.Code128 | Symbology.Code93 | Symbology.Codabar |
            Symbology.Interleaved2Of5 | Symbology.Itf14 | Symbology.UpcA | Symbology.UpcE | Symbology.Ean13 |
            Symbology.Ean8 | Symbology.DataBar | Symbology.QrCode | Symbology.Pdf417;
        /// <summary>
        /// Both conditions must hold: the native probe succeeded at construction and Dispose has
        /// not begun.
        /// </summary>
        public bool IsAvailable => _available && Volatile.Read(ref _disposed) == 0;
        public bool RequiresExclusiveAccess => false;
        public EngineCost Cost => EngineCost.Fast;
        public bool TrustedOnRestoredPixels => true;

        public IReadOnlyList<AdapterRead> Read(GrayImage image, Symbology requested)
        {
            if (image is null)
                throw new ArgumentNullException(nameof(image));

            // Dispose() waits for _inFlight to drain before it destroys any scanner.
            if (!IsAvailable) return Array.Empty<AdapterRead>();
            // The check is a bitwise intersection. A request holding only unsupported flags
            // returns empty without touching native code.
            if ((requested & Supported) == 0) return Array.Empty<AdapterRead>();

            // The count goes up before disposal is checked again. Either this call sees the flag
            // and leaves, or Dispose sees a nonzero count and waits, so a scanner is never
            // destroyed mid-scan.
            Interlocked.Increment(ref _inFlight);
            try
            {
                if (Volatile.Read(ref _disposed) != 0)
                    return Array.Empty<AdapterRead>();

                // For a thread new to this engine, reading Value here runs the factory and creates
                // that thread's scanner.
                return ScanCore(image, requested, _perThread.Value);
            }
            finally
            {
                Interlocked.Decrement(ref _inFlight);
            }
        }

        /// <summary>
        /// Copies exactly the reported byte length rather than relying on a terminator, then
        /// decodes it as UTF-8. A null pointer or zero length gives null. The checked cast throws
        /// OverflowException for lengths above int.MaxValue, and ScanCore catches it.
        /// </summary>
        private static string ReadSymbolText(IntPtr symbol)
        {
            IntPtr data = zbar_symbol_get_data(symbol);
            if (data == IntPtr.Zero)
                return null;

            int length = checked((int)zbar_symbol_get_data_length(symbol));
            if (length <= 0)
                return null;

            var bytes = new byte[length];
            Marshal.Copy(data, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }

        private IReadOnlyList<AdapterRead> ScanCore(GrayImage image, Symbology requested, IntPtr scanner)
        {
            if (scanner == IntPtr.Zero)
                return Array.Empty<AdapterRead>();

            // zbar's image only holds a raw pointer (zbar_image_set_data) for as long as the native
            // scan itself runs - pinning for the duration of that call is enough.
            byte[] pixels = image.ToPackedPixels();
            // The array stays pinned until the finally block, after zbar_image_destroy, so its
            // address cannot move while the native image refers to it.
            GCHandle pinned = GCHandle.Alloc(pixels, GCHandleType.Pinned);

            IntPtr nativeImage = IntPtr.Zero;

            try
            {
                nativeImage = zbar_image_create();
                if (nativeImage == IntPtr.Zero)
                    return Array.Empty<AdapterRead>();

                zbar_image_set_format(nativeImage, Y800);
                zbar_image_set_size(nativeImage, (uint)image.Width, (uint)image.Height);
                // The length is Width*Height bytes, one per pixel, matching a Y800 plane. A
                // cleanup of IntPtr.Zero means zbar calls nothing to release the buffer, which
                // stays owned by the managed array.
                zbar_image_set_data(nativeImage, pinned.AddrOfPinnedObject(),
                    (uint)(image.Width * image.Height), IntPtr.Zero);

                // zbar returns the number of symbols found, or a negative value on error. Both
                // zero and negative give an empty result.
                int count = zbar_scan_image(scanner, nativeImage);
                if (count <= 0)
                    return Array.Empty<AdapterRead>();

                // The count only sets capacity; filtering below may add fewer reads.
                var reads = new List<AdapterRead>(count);
                for (var symbol = zbar_image_first_symbol(nativeImage);
                    symbol != IntPtr.Zero;
                    symbol = zbar_symbol_next(symbol))
                {
                    Symbology symbology = FromZBarType(zbar_symbol_get_type(symbol));
                    // Types missing from FromZBarType and symbologies outside the request are
                    // dropped. For example, a QR code found while only Code128 was requested is
                    // skipped.
                    if (symbology == Symbology.None || (symbology & requested) == 0)
                        continue;

                    string text = ReadSymbolText(symbol);
                    // Symbols whose data is missing or decodes to an empty string produce no read.
                    if (string.IsNullOrEmpty(text))
                        continue;

                    reads.Add(new AdapterRead(text, symbology, BoundsOf(symbol, image)));
                }
                return reads;
            }
            catch (Exception)
            {
                return Array.Empty<AdapterRead>();
            }
            finally
            {
                if (nativeImage != IntPtr.Zero)
                {
                    try
                    {
                        zbar_image_destroy(nativeImage);
                    }
                    catch (Exception)
                    {
                    }
                }

                if (pinned.IsAllocated)
                    pinned.Free();
            }
        }

        /// <summary>
        /// Builds an axis-aligned box from zbar's location points, clamped to the frame. Any
        /// failure falls back to the whole frame.
        /// </summary>
        private static BarcodeRegion BoundsOf(IntPtr symbol, GrayImage image)
        {
            // A full-frame region when zbar reports no usable location points.
            static BarcodeRegion WholeFrame(GrayImage frame) => new BarcodeRegion(0, 0, frame.Width, frame.Height, 0);

            try
            {
                uint points = zbar_symbol_get_loc_size(symbol);
                if (points == 0)
                    return WholeFrame(image);

                int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
                for (uint i = 0; i < points; i++)
                {
                    int x = zbar_symbol_get_loc_x(symbol, i);
                    int y = zbar_symbol_get_loc_y(symbol, i);
                    if (x < minX) minX = x;
                    if (x > maxX) maxX = x;
                    if (y < minY) minY = y;
                    if (y > maxY) maxY = y;
                }

                // This guard is reached only if no point updated the extremes.
                if (minX > maxX || minY > maxY)
                    return WholeFrame(image);

                // The origin is clamped at zero, but the width uses the unclamped span, capped at
                // the remaining frame width. For points x -5..95 in a 640-wide frame, x0=0 and
                // w=min(640,100)=100.
                int x0 = Math.Max(0, minX), y0 = Math.Max(0, minY);
                // Math.Max(1, …) keeps a box from collapsing to zero width when every point shares
                // one x value.
                int w = Math.Min(image.Width - x0, Math.Max(1, maxX - minX));
                int h = Math.Min(image.Height - y0, Math.Max(1, maxY - minY));

                // A code located on little more than a single scan line has no usable height;
                // span the full frame height instead.
                if (h <= 2)
                {
                    // For example, points at y 50..51 give h=max(1,1)=1, so the region becomes
                    // y0=0 with the full frame height.
                    y0 = 0;
                    h = image.Height;
                }

                return new BarcodeRegion(x0, y0, w, h, 0);
            }
            catch (Exception)
            {
                return WholeFrame(image);
            }
        }

        /// <summary>
        /// ISBN-13 and ISBN-10 both report as Ean13, and both DataBar variants report as DataBar.
        /// Any other zbar type maps to None, which ScanCore skips.
        /// </summary>
        private static Symbology FromZBarType(int type)
        {
            switch (type)
            {
                case ZBAR_CODE39: return Symbology.Code39;
                case ZBAR_CODE93: return Symbology.Code93;
                case ZBAR_CODE128: return Symbology.Code128;
                case ZBAR_CODABAR: return Symbology.Codabar;
                case ZBAR_I25: return Symbology.Interleaved2Of5;
                case ZBAR_EAN13:
                case ZBAR_ISBN13: return Symbology.Ean13;
                case ZBAR_EAN8: return Symbology.Ean8;
                case ZBAR_UPCA: return Symbology.UpcA;
                case ZBAR_UPCE: return Symbology.UpcE;
                case ZBAR_ISBN10: return Symbology.Ean13;
                case ZBAR_DATABAR:
                case ZBAR_DATABAR_EXP: return Symbology.DataBar;
                case ZBAR_QRCODE: return Symbology.QrCode;
                case ZBAR_PDF417: return Symbology.Pdf417;
                default: return Symbology.None;
            }
        }

        /// <summary>
        /// Windows loader entry used to load the native payload by full path. Its null return is
        /// checked only for libzbar-0.dll.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)] private static extern IntPtr LoadLibraryW(string path);

        /// <summary>
        /// Returns the first candidate folder that contains libzbar-0.dll. When none matches, it
        /// records which folders were tried in NativeLoadFailure and returns null.
        /// </summary>
        private static string FindNativeFolder(string architecture)
        {
            // The native payload lives under <this assembly's folder>/zbar/<arch>/, with the
            // application base directory's zbar/<arch>/ as a fallback.
            var candidates = new List<string>(2);
            try
            {
                string assemblyPath = typeof(ZBarEngine).Assembly.Location;
                if (!string.IsNullOrEmpty(assemblyPath))
                {
                    string assemblyDirectory = Path.GetDirectoryName(assemblyPath);
                    if (!string.IsNullOrEmpty(assemblyDirectory))
                        candidates.Add(Path.Combine(assemblyDirectory, "zbar", architecture));
                }
            }
            catch (Exception)
            {
                // Some hosts do not expose a file-backed assembly location. Fall through to the
                // process base-directory candidate.
            }

            string applicationBase = AppDomain.CurrentDomain.BaseDirectory;
            if (!string.IsNullOrEmpty(applicationBase))
                candidates.Add(Path.Combine(applicationBase, "zbar", architecture));

            // The assembly-folder candidate is added first, so it wins over the base-directory one
            // when both hold the library.
            foreach (string folder in candidates)
            {
                if (File.Exists(Path.Combine(folder, "libzbar-0.dll")))
                    return folder;
            }

            NativeLoadFailure = candidates.Count == 0
                ? "Could not determine where to look for the native ZBar payload."
                : "libzbar-0.dll was not found in any of: " + string.Join("; ", candidates);
            return null;
        }

        private static void EnsureNativeLoaded()
        {
            // The flag is set before the attempt, so concurrent constructors never load twice. A
            // second caller returns at once, possibly before the first has finished loading.
            if (Interlocked.Exchange(ref _nativeLoaded, 1) != 0)
                return;

            try
            {
                // Process bitness chooses the folder: 8-byte pointers select x64, anything else
                // x86.
                string folder = FindNativeFolder(IntPtr.Size == 8 ? "x64" : "x86");
                if (folder == null)
                    return;

                // Dependencies are pre-loaded by full path before the library that links against them.
                foreach (string dependency in new[] { "libiconv.dll", "libxml2-2.dll", "libMagickCore-2.dll", "libMagickWand-2.dll" })
                {
                    string dependencyPath = Path.Combine(folder, dependency);
                    // A dependency missing from the folder is skipped, and a failed dependency
                    // load is not recorded.
                    if (File.Exists(dependencyPath))
                        LoadLibraryW(dependencyPath);
                }

                string libraryPath = Path.Combine(folder, "libzbar-0.dll");
                if (!File.Exists(libraryPath))
                {
                    NativeLoadFailure = "libzbar-0.dll not found in " + folder + ".";
                    return;
                }

                // Failure keeps the Win32 error code from the failed call in the message, since
                // SetLastError is enabled on the import.
                if (LoadLibraryW(libraryPath) == IntPtr.Zero)
                    NativeLoadFailure = $"libzbar-0.dll at {folder} failed to load (Win32 error {Marshal.GetLastWin32Error()}); " +
                                        "a dependency of the native library is probably missing.";
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The first call does the work; later calls return at once.
        /// </summary>
        public void Dispose()
        {
            if (Interlocked.Exchange(ref _disposed, 1) != 0)
                return;

            // Wait for in-flight scans to drain before destroying scanners. The bound keeps a
            // wedged native call from stalling process shutdown here.
            var deadline = DateTime.UtcNow.AddSeconds(90);
            var wait = new SpinWait();
            while (Volatile.Read(ref _inFlight) != 0)
            {
                // On timeout it returns without destroying scanners or disposing _perThread, but
                // _disposed stays 1, so IsAvailable stays false.
                if (DateTime.UtcNow >= deadline)
                    return;
                wait.SpinOnce();
            }

            // Every thread's scanner handle is recorded in _created by _perThread's factory.
            lock (_createdLock)
            {
                foreach (var scanner in _created)
                {
                    try
                    {
                        // An exception from one destroy is ignored so the remaining handles are
                        // still destroyed.
                        zbar_image_scanner_destroy(scanner);
                    }
                    catch (Exception)
                    {
                    }
                }
                _created.Clear();
            }

            try
            {
                // Disposed after the handles are destroyed. Its values are raw pointers, so
                // disposing it frees no native memory.
                _perThread.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
