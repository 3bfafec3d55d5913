using Dravobex.Selmetec.BarVision.Engines;
using GdPicture14;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;

namespace Dravobex.Selmetec.BarVision.GdPicture
{
    /// <summary>
    /// Barcode engine adapter backed by the GdPicture.NET imaging SDK.
    /// </summary>
    public sealed class GdPictureEngine : IBarcodeEngineAdapter, IDisposable
    {
        private readonly ThreadLocal<GdPicture14.GdPictureImaging?> _perThread;
        private readonly bool _licensed;
        /// <summary>
        /// 0 while live and 1 once disposed. It is set once, through Interlocked.Exchange in
        /// Dispose.
        /// </summary>
        private int _disposed;
        // Every instance ever created, across all threads, so Dispose can
        // release them. A ThreadLocal only exposes the values of live
        // threads; engines created on a worker thread that has since exited
        // would otherwise be dropped from disposal entirely = a leak.
        private readonly System.Collections.Concurrent.ConcurrentBag<GdPicture14.GdPictureImaging>
            _created = new();

        /// <summary>
        /// Gets or sets whether a 1D scan that fails or finds nothing is
        /// retried once with the reader's alternate setting. Defaults to true.
        /// </summary>
        public bool AcceptUnverifiedValues { get; set; } = true;

        public GdPictureEngine(string? licenseKey = null)
            : this(licenseKey, TimeSpan.FromSeconds(20))
        {
        }

        /// <summary>
        /// Initialization is time-bounded: LicenseManager.RegisterKEY and the
        /// first engine construction may block. A wedged engine must not
        /// wedge the caller -- the thread is abandoned (it cannot be
        /// cancelled) and the engine degrades to unavailable.
        /// </summary>
        public GdPictureEngine(string? licenseKey, TimeSpan initializationTimeout)
            : this(licenseKey, initializationTimeout, hostRegisteredLicense: false)
        {
        }

        /// <param name="hostRegisteredLicense">
        /// The license is registered outside this library (a prior
        /// LicenseManager.RegisterKEY or an installed SDK license). In that
        /// mode initialization does not require a key; availability is
        /// determined by the timed engine construction and probe alone.
        /// </param>
        public GdPictureEngine(string? licenseKey, TimeSpan initializationTimeout, bool hostRegisteredLicense)
        {
            // No key and no host registration means no attempt at all. The engine is unavailable
            // immediately and no init thread is started.
            if (string.IsNullOrEmpty(licenseKey) && !hostRegisteredLicense)
            {
                _licensed = false;
                _perThread = new ThreadLocal<GdPicture14.GdPictureImaging?>(() => null);
                return;
            }

            GdPicture14.GdPictureImaging? probe = null;
            bool licensed = false;
            var init = new Thread(() =>
            {
                try
                {
                    // With hostRegisteredLicense and no key, registration is skipped, and only the
                    // construction and probe below decide availability.
                    if (!string.IsNullOrEmpty(licenseKey))
                    {
                        var lm = new GdPicture14.LicenseManager();
                        lm.RegisterKEY(licenseKey);
                    }
                    var engine = new GdPicture14.GdPictureImaging();
                    bool ok = Probe(engine);
                    probe = engine;
                    licensed = ok;
                }
                catch (Exception)
                {
                    licensed = false;
                }
            });
            // Background, so an abandoned init thread that never returns does not keep the process
            // alive at exit.
            init.IsBackground = true;
            init.Name = "BarVision.GdPicture.Init";
            init.Start();

            // On timeout the init thread keeps running and cannot be stopped. The engine is marked
            // unavailable with a factory that always yields null, so Read returns no reads and
            // never touches the SDK.
            if (!init.Join(initializationTimeout))
            {
                _licensed = false;
                _perThread = new ThreadLocal<GdPicture14.GdPictureImaging?>(() => null);
                return;
            }

            // The init thread writes probe and licensed through captured locals. A successful Join
            // makes those writes visible here. Both conditions are needed, because an exception
            // after construction leaves licensed false even when the probe succeeded.
            _licensed = licensed && probe is not null;
            if (probe is not null) _created.Add(probe);
            // The probe instance serves the first thread that asks for one;
            // every later thread constructs a fresh instance, so scans never
            // interleave on one shared instance.
            int probeInstanceClaimed = 0;
            // Lazy per-thread factory. The first thread to touch Imaging gets the probe instance,
            // which the compare-exchange on probeInstanceClaimed hands out exactly once. Any other
            // thread gets a new instance, registered in _created so Dispose can reach it. If
            // construction throws, that thread's value stays null for its lifetime, and Read
            // returns no reads on that thread.
            _perThread = new ThreadLocal<GdPicture14.GdPictureImaging?>(() =>
            {
                if (probe is not null &&
                    Interlocked.CompareExchange(ref probeInstanceClaimed, 1, 0) == 0)
                {
                    return probe;
                }
                try
                {
                    var engine = new GdPicture14.GdPictureImaging();
                    _created.Add(engine);
                    return engine;
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        private GdPicture14.GdPictureImaging? Imaging => _perThread.Value;

        public string Name => "gdpicture";

        public Symbology Supported =>
            Symbology.Code39 | Symbology.Code128 | Symbology.Code93 |
            Symbology.Codabar | Symbology.Interleaved2Of5 | Symbology.Industrial2Of5 |
            Symbology.Msi | Symbology.Code11 | Symbology.Ean13 |
            Symbology.Ean8 | Symbology.UpcA | Symbology.UpcE | Symbology.Itf14 |
            Symbology.QrCode | Symbology.MicroQrCode | Symbology.DataMatrix | Symbology.Pdf417 | Symbology.Aztec;

        /// <summary>
        /// False once disposed, as well as when licensing or the probe failed, so Read bails out
        /// before touching any instance.
        /// </summary>
        public bool IsAvailable => _licensed && Volatile_Disposed == 0;
        /// <summary>
        /// No exclusive access is needed, because each thread scans on its own instance.
        /// </summary>
        public bool RequiresExclusiveAccess => false;
        public EngineCost Cost => EngineCost.Fast;
        private int Volatile_Disposed => Volatile.Read(ref _disposed);
        
        /// <summary>
        /// Retry the 2D symbologies with the quality decoder when the
        /// standard decoder finds none.
        /// </summary>
        public bool ThoroughMatrixScan { get; set; }

        /// <summary>
        /// Never throws for a scan failure; any failure gives an empty list. Only a null image
        /// throws.
        /// </summary>
        public IReadOnlyList<AdapterRead> Read(GrayImage image, Symbology requested)
        {
            if (image is null) throw new ArgumentNullException(nameof(image));
            if (!IsAvailable) return Array.Empty<AdapterRead>();

            // Dispose can run while this instance is mid-scan; reads are
            // counted so Dispose drains them before anything is disposed.
            Interlocked.Increment(ref _inFlight);
            try
            {
                // Checked again after the increment, not only before it. Dispose sets _disposed
                // first and then waits for _inFlight to reach zero, so a read that gets past this
                // check is already counted and will be waited for.
                if (Volatile.Read(ref _disposed) != 0) return Array.Empty<AdapterRead>();

                // The first access on a thread runs the ThreadLocal factory, which may construct a
                // new SDK instance here.
                if (Imaging is not { } imaging) return Array.Empty<AdapterRead>();

                int imageId = 0;
                try
                {
                    imageId = CreateImage(imaging, image);
                    // An id of 0 means creation failed. There is nothing to scan and nothing to
                    // release.
                    if (imageId == 0) return Array.Empty<AdapterRead>();

                    return Scan(imaging, imageId, requested);
                }
                catch (Exception)
                {
                    // A failing scan yields "no reads", never crashes the host.
                    return Array.Empty<AdapterRead>();
                }
                finally
                {
                    // Released on every path, including scan exceptions, so a per-thread instance
                    // does not accumulate images across reads.
                    if (imageId != 0)
                    {
                        try { imaging.ReleaseGdPictureImage(imageId); } catch (Exception) { }
                    }
                }
            }
            finally
            {
                Interlocked.Decrement(ref _inFlight);
            }
        }

        private IReadOnlyList<AdapterRead> Scan(GdPicture14.GdPictureImaging imaging, int imageId, Symbology requested)
        {
            // Holds both 1D results and the 2D results that ScanMatrixCodes appends.
            var reads = new List<AdapterRead>(4);
            try
            {
                // One scan decodes all 1D symbologies at once; the requested
                // symbologies are applied by filtering the results.
                var status = imaging.Barcode1DReaderDoScan(
                    imageId,
                    GdPicture14.Barcode1DReaderScanMode.BestQuality,
                    GdPicture14.Barcode1DReaderType.Barcode1DReaderNone,
                    false,
                    1);

                // When the first 1D pass fails or finds nothing, the reader is cleared and the
                // same scan runs again with the fourth argument set to true. Clearing first keeps
                // a failed pass's state out of the second pass's results.
                if (AcceptUnverifiedValues)
                {
                    if (status != GdPicture14.GdPictureStatus.OK ||
                        imaging.Barcode1DReaderGetBarcodeCount() == 0)
                    {
                        imaging.Barcode1DReaderClear();
                        status = imaging.Barcode1DReaderDoScan(
                            imageId,
                            GdPicture14.Barcode1DReaderScanMode.BestQuality,
                            GdPicture14.Barcode1DReaderType.Barcode1DReaderNone,
                            true,
                            1);
                    }
                }

                // Status reflects the last pass that ran, so results are read only if that pass
                // succeeded.
                if (status != GdPicture14.GdPictureStatus.OK) return reads;

                int count = imaging.Barcode1DReaderGetBarcodeCount();
                // Reader indices run from 1 to count inclusive.
                for (int i = 1; i <= count; i++)
                {
                    var type = imaging.Barcode1DReaderGetBarcodeType(i);
                    if (type == GdPicture14.Barcode1DReaderType.Barcode1DReaderNone) continue;

                    string value = imaging.Barcode1DReaderGetBarcodeValue(i);
                    if (string.IsNullOrEmpty(value)) continue;
                    
                    var mapped = MapType(type);
                    // A type with no mapping in MapType comes back as None and is dropped even
                    // when the caller requested it. Otherwise only types overlapping the requested
                    // flags are kept.
                    if (mapped == Symbology.None || (mapped & requested) == Symbology.None) continue;

                    reads.Add(new AdapterRead(value!, mapped, RegionOf(imaging, i)));
                }
            }
            finally
            {
                // Clear regardless of scan outcome: the reader instance is
                // per-thread and persists across reads, so any results left
                // un-cleared would carry forward into the next scan.
                try { imaging.Barcode1DReaderClear(); } catch (Exception) { }
            }

            // The 2D symbologies have their own readers.
            ScanMatrixCodes(imaging, imageId, requested, reads);
            return reads;
        }

        /// <summary>
        /// Symbology-matched scans for the 2D classes. Standard scan first;
        /// the quality scanner is opt-in (Thorough) since quality decode is
        /// slow on page-scale images.
        /// </summary>
        private void ScanMatrixCodes(GdPicture14.GdPictureImaging imaging, int imageId, Symbology requested, List<AdapterRead> reads)
        {
            // Each 2D reader runs only when its flag is requested. The region is X1,Y1 with width
            // X2-X1 and height Y4-Y1, each at least 1. For example, X1=40, X2=140, Y1=30, Y4=130
            // gives (40,30,100,100).
            if ((requested & Symbology.QrCode) != Symbology.None)
            {
                Collect(reads, Symbology.QrCode, ThoroughMatrixScan,
                    quality => imaging.BarcodeQRReaderDoScan(imageId,
                        quality ? GdPicture14.BarcodeQRReaderScanMode.BestQuality : GdPicture14.BarcodeQRReaderScanMode.BestSpeed, 0),
                    () => imaging.BarcodeQRReaderGetBarcodeCount(),
                    i => imaging.BarcodeQRReaderGetBarcodeValue(i),
                    i => new BarcodeRegion(imaging.BarcodeQRReaderGetBarcodeX1(i), imaging.BarcodeQRReaderGetBarcodeY1(i),
                        Math.Max(1, imaging.BarcodeQRReaderGetBarcodeX2(i) - imaging.BarcodeQRReaderGetBarcodeX1(i)),
                        Math.Max(1, imaging.BarcodeQRReaderGetBarcodeY4(i) - imaging.BarcodeQRReaderGetBarcodeY1(i)), 0),
                    () => imaging.BarcodeQRReaderClear());
            }
            if ((requested & Symbology.DataMatrix) != Symbology.None)
            {
                Collect(reads, Symbology.DataMatrix, ThoroughMatrixScan,
                    quality => imaging.BarcodeDataMatrixReaderDoScan(imageId,
                        quality ? GdPicture14.BarcodeDataMatrixReaderScanMode.BestQuality : GdPicture14.BarcodeDataMatrixReaderScanMode.BestSpeed, 0),
                    () => imaging.BarcodeDataMatrixReaderGetBarcodeCount(),
                    i => imaging.BarcodeDataMatrixReaderGetBarcodeValue(i),
                    i => new BarcodeRegion(imaging.BarcodeDataMatrixReaderGetBarcodeX1(i), imaging.BarcodeDataMatrixReaderGetBarcodeY1(i),
                        Math.Max(1, imaging.BarcodeDataMatrixReaderGetBarcodeX2(i) - imaging.BarcodeDataMatrixReaderGetBarcodeX1(i)),
                        Math.Max(1, imaging.BarcodeDataMatrixReaderGetBarcodeY4(i) - imaging.BarcodeDataMatrixReaderGetBarcodeY1(i)), 0),
                    () => imaging.BarcodeDataMatrixReaderClear());
            }
            if ((requested & Symbology.Pdf417) != Symbology.None)
            {
                Collect(reads, Symbology.Pdf417, ThoroughMatrixScan,
                    quality => imaging.BarcodePDF417ReaderDoScan(imageId,
                        quality ? GdPicture14.BarcodePDF417ReaderScanMode.BestQuality : GdPicture14.BarcodePDF417ReaderScanMode.BestSpeed, 0),
                    () => imaging.BarcodePDF417ReaderGetBarcodeCount(),
                    i => imaging.BarcodePDF417ReaderGetBarcodeValue(i),
                    i => new BarcodeRegion(imaging.BarcodePDF417ReaderGetBarcodeX1(i), imaging.BarcodePDF417ReaderGetBarcodeY1(i),
                        Math.Max(1, imaging.BarcodePDF417ReaderGetBarcodeX2(i) - imaging.BarcodePDF417ReaderGetBarcodeX1(i)),
                        Math.Max(1, imaging.BarcodePDF417ReaderGetBarcodeY4(i) - imaging.BarcodePDF417ReaderGetBarcodeY1(i)), 0),
                    () => imaging.BarcodePDF417ReaderClear());
            }
            if ((requested & Symbology.Aztec) != Symbology.None)
            {
                Collect(reads, Symbology.Aztec, ThoroughMatrixScan,
                    quality => imaging.BarcodeAztecReaderDoScan(imageId,
                        quality ? GdPicture14.BarcodeAztecReaderScanMode.BestQuality : GdPicture14.BarcodeAztecReaderScanMode.BestSpeed, 0),
                    () => imaging.BarcodeAztecReaderGetBarcodeCount(),
                    i => imaging.BarcodeAztecReaderGetBarcodeValue(i),
                    i => new BarcodeRegion(imaging.BarcodeAztecReaderGetBarcodeX1(i), imaging.BarcodeAztecReaderGetBarcodeY1(i),
                        Math.Max(1, imaging.BarcodeAztecReaderGetBarcodeX2(i) - imaging.BarcodeAztecReaderGetBarcodeX1(i)),
                        Math.Max(1, imaging.BarcodeAztecReaderGetBarcodeY4(i) - imaging.BarcodeAztecReaderGetBarcodeY1(i)), 0),
                    () => imaging.BarcodeAztecReaderClear());
            }
        }

        private static void Collect(List<AdapterRead> reads, Symbology symbology, bool thorough,
            Func<bool, GdPicture14.GdPictureStatus> scan,
            Func<int> count, Func<int, string> value, Func<int, BarcodeRegion> region, Action clear)
        {
            try
            {
                int n = 0;
                // n stays 0 when the standard scan returns a non-OK status, so the thorough retry
                // covers a failed scan as well as an empty one.
                if (scan(false) == GdPicture14.GdPictureStatus.OK)
                    n = count();
                if (n == 0 && thorough)
                {
                    // Results from the standard pass are cleared before the quality pass, so the
                    // two passes' counts never mix.
                    clear();
                    // A failed quality pass yields nothing for this symbology, and the finally
                    // block still clears the reader.
                    if (scan(true) != GdPicture14.GdPictureStatus.OK) return;
                    n = count();
                }
                for (int i = 1; i <= n; i++)
                {
                    string? v = value(i);
                    // Empty or null values are skipped without reading their region.
                    if (!string.IsNullOrEmpty(v))
                        reads.Add(new AdapterRead(v!, symbology, region(i)));
                }
            }
            catch (Exception)
            {
                // One symbology's scan failing must not void the others.
            }
            finally
            {
                try { clear(); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Axis-aligned bounding box of the four reported corners, which holds up for rotated
        /// symbols. For example, corners (10,20),(110,25),(108,60),(8,55) give minX 8, maxX 110,
        /// minY 20, maxY 60, so the region is (8,20,102,40).
        /// </summary>
        private static BarcodeRegion RegionOf(GdPicture14.GdPictureImaging imaging, int index)
        {
            var x = new[]
            {
                imaging.Barcode1DReaderGetBarcodeX1(index), imaging.Barcode1DReaderGetBarcodeX2(index),
                imaging.Barcode1DReaderGetBarcodeX3(index), imaging.Barcode1DReaderGetBarcodeX4(index)
            };
            var y = new[]
            {
                imaging.Barcode1DReaderGetBarcodeY1(index), imaging.Barcode1DReaderGetBarcodeY2(index),
                imaging.Barcode1DReaderGetBarcodeY3(index), imaging.Barcode1DReaderGetBarcodeY4(index)
            };
            int minX = Math.Min(Math.Min(x[0], x[1]), Math.Min(x[2], x[3]));
            int maxX = Math.Max(Math.Max(x[0], x[1]), Math.Max(x[2], x[3]));
            int minY = Math.Min(Math.Min(y[0], y[1]), Math.Min(y[2], y[3]));
            int maxY = Math.Max(Math.Max(y[0], y[1]), Math.Max(y[2], y[3]));
            // Width and height are at least 1, so a degenerate box with all corners on one line
            // still has a non-empty region.
            return new BarcodeRegion(minX, minY, Math.Max(1, maxX - minX), Math.Max(1, maxY - minY), 0);
        }

        /// <summary>
        /// Create an image from the gray image
        /// </summary>
        private static int CreateImage(GdPicture14.GdPictureImaging imaging, GrayImage image)
        {
            // An 8-bit indexed bitmap whose palette is a gray ramp, entry i being gray level i.
            // This lets the gray bytes be copied as palette indices without conversion.
            using var bmp = new Bitmap(image.Width, image.Height, PixelFormat.Format8bppIndexed);
            var palette = bmp.Palette;
            for (int i = 0; i < 256; i++) palette.Entries[i] = Color.FromArgb(i, i, i);
            bmp.Palette = palette;

            var data = bmp.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            try
            {
                // Rows are copied one at a time because Stride can exceed Width through row
                // padding. For example, width 1001 can give stride 1004, so row y starts at
                // y*Stride and not at y*Width.
                byte[] row = new byte[image.Width];
                for (int y = 0; y < image.Height; y++)
                {
                    image.CopyRow(y, row);
                    Marshal.Copy(row, 0, IntPtr.Add(data.Scan0, y * data.Stride), image.Width);
                }
            }
            finally { bmp.UnlockBits(data); }

            // CreateGdPictureImageFromBitmap is followed by a GetStat check, because the returned
            // id alone is not trusted to signal failure.
            int id = imaging.CreateGdPictureImageFromBitmap(bmp);
            // 0 tells Read that no image was created, so nothing is released.
            return imaging.GetStat() == GdPicture14.GdPictureStatus.OK ? id : 0;
        }

        /// <summary>
        /// True iff the instance performs a real functional scan with the
        /// 1D reader on a blank image. Status 1100 and 9999 count as not
        /// functional; every other status (OK, "no barcode in this image",
        /// ...) proves the reader is in place.
        /// </summary>
        private static bool Probe(GdPicture14.GdPictureImaging imaging)
        {
            int imageId = 0;
            try
            {
                // A blank 64x32 image. Any status except the two excluded below counts as the
                // reader working, including a status for finding no barcode.
                using var blank = new Bitmap(64, 32, PixelFormat.Format24bppRgb);
                imageId = imaging.CreateGdPictureImageFromBitmap(blank);
                if (imaging.GetStat() != GdPicture14.GdPictureStatus.OK) return false;

                var status = imaging.Barcode1DReaderDoScan(
                    imageId,
                    GdPicture14.Barcode1DReaderScanMode.BestSpeed,
                    GdPicture14.Barcode1DReaderType.Barcode1DReaderNone,
                    false,
                    1);
                // Cleared so the probe instance, which is later handed to a reading thread, starts
                // with no leftover results.
                imaging.Barcode1DReaderClear();
                return (int)status != 1100 && (int)status != 9999;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Every outcome releases the probe image.
                if (imageId != 0) try { imaging.ReleaseGdPictureImage(imageId); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Only the types listed here map to a Symbology. Every other reader type becomes None.
        /// </summary>
        private static Symbology MapType(GdPicture14.Barcode1DReaderType type)
        {
            switch (type)
            {
                case GdPicture14.Barcode1DReaderType.Barcode1DReaderCode39: return Symbology.Code39;
                case GdPicture14.Barcode1DReaderType.Barcode1DReaderCode93: return Symbology.Code93;
                case GdPicture14.Barcode1DReaderType.Barcode1DReaderCode128: return Symbology.Code128;
                case GdPicture14.Barcode1DReaderType.Barcode1DReaderCodabar: return Symbology.Codabar;
                case GdPicture14.Barcode1DReaderType.Barcode1DReaderInterleaved2of5: return Symbology.Interleaved2Of5;
                case GdPicture14.Barcode1DReaderType.Barcode1DReaderIndustrial2of5: return Symbology.Industrial2Of5;
                case GdPicture14.Barcode1DReaderType.Barcode1DReaderEAN13: return Symbology.Ean13;
                case GdPicture14.Barcode1DReaderType.Barcode1DReaderEAN8: return Symbology.Ean8;
                case GdPicture14.Barcode1DReaderType.Barcode1DReaderUPCA: return Symbology.UpcA;
                case GdPicture14.Barcode1DReaderType.Barcode1DReaderUPCE: return Symbology.UpcE;
                default: return Symbology.None;
            }
        }
        
        public void Dispose()
        {
            // Interlocked so concurrent callers cannot double-release.
            if (Interlocked.Exchange(ref _disposed, 1) != 0) return;

            // Tearing an instance down under a running scan would corrupt
            // it, so in-flight reads are drained first. The wait is bounded
            // so a wedged scan cannot block the caller; past the deadline
            // the instances are left alive instead.
            var drainDeadline = DateTime.UtcNow + DisposeDrainTimeout;
            var drain = new SpinWait();
            // Spins until every counted read has left Read, or until DisposeDrainTimeout (90 s)
            // passes. On timeout the method returns with _disposed already set, so later reads
            // still return empty.
            while (Volatile.Read(ref _inFlight) != 0)
            {
                if (DateTime.UtcNow >= drainDeadline) return; // leak, don't corrupt
                drain.SpinOnce();
            }

            // Disposing the ThreadLocal only drops its values and does not dispose them. The
            // actual instances are disposed through _created, which also holds the probe added in
            // the constructor.
            try { _perThread?.Dispose(); } catch (Exception) { }
            // Covers engines whose constructing thread already exited: their
            // instances are unreachable through the ThreadLocal but still
            // referenced here.
            foreach (var created in _created)
                try { created?.Dispose(); } catch (Exception) { }
        }

        /// <summary>
        /// An in-flight scan is never waited on beyond this; past it the
        /// instances leak until process exit.
        /// </summary>
        private static readonly TimeSpan DisposeDrainTimeout = TimeSpan.FromSeconds(90);
        // Reads on this engine still in progress (between the disposed
        // check and its finally); updated with Interlocked, read by Dispose.
        private int _inFlight;
    }
}
