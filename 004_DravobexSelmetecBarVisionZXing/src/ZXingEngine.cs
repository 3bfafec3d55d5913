/*
 * Decodes barcodes from a grayscale image through ZXing.NET and returns each hit as an
 * AdapterRead. Read narrows the caller's symbology mask to the supported set and turns it into
 * ZXing formats with ToFormats. It then runs the calling thread's own reader over the packed Gray8
 * pixels. Each result is mapped back with FromFormat and filtered against the request, and
 * BoundsOf turns its result points into a region inside the frame.
 */
using System.Collections.Generic;
using Dravobex.Selmetec.BarVision.Engines;
using global::ZXing;
using global::ZXing.Common;

namespace Dravobex.Selmetec.BarVision.ZXing
{
    /// <summary>
    /// Adapts ZXing.NET behind <see cref="IBarcodeEngineAdapter"/>. Pure managed code, no native
    /// dependencies; <c>net48</c>-capable. One <see cref="BarcodeReaderGeneric"/> per worker
    /// thread (ZXing reader instances are not thread-safe).
    /// </summary>
    public sealed class ZXingEngine : IBarcodeEngineAdapter, IRestoredPixelPolicy
    {
        // A reader per worker thread with AutoRotate/TryHarder/TryInverted enabled.
        // Options.PossibleFormats is set per Read() call to the caller's filtered mask.
        private readonly System.Threading.ThreadLocal<BarcodeReaderGeneric> _perThread;

        public ZXingEngine()
        {
            // The factory runs lazily, the first time a thread reads Value. Each thread then keeps
            // its own reader and DecodingOptions, so the per-call PossibleFormats change made in
            // Read never reaches a reader in use on another thread.
            _perThread = new System.Threading.ThreadLocal<BarcodeReaderGeneric>(() => new BarcodeReaderGeneric
            {
                AutoRotate = true,
                Options = new DecodingOptions { TryHarder = true, TryInverted = true, PureBarcode = false }
            });
        }

        public string Name => "zxing";

        /// <summary>
        /// The symbologies this adapter decodes: every one that ToFormats maps to a ZXing format,
        /// the EAN/UPC family, ITF-14 and GS1 DataBar included.
        /// </summary>
        public Symbology Supported => (Symbology)31138528863L;

        public bool IsAvailable => true;
        public bool RequiresExclusiveAccess => false;
        public EngineCost Cost => EngineCost.Fast;

        /// <summary>
        /// Reads from restored pixels are trusted (IRestoredPixelPolicy).
        /// </summary>
        public bool TrustedOnRestoredPixels => true;

        /// <summary>
        /// Gives an empty array, not null, when nothing is requested or nothing decodes. It throws
        /// only on a null image.
        /// </summary>
        public IReadOnlyList<AdapterRead> Read(GrayImage image, Symbology requested)
        {
            if (image == null) throw new System.ArgumentNullException(nameof(image));

            // The intersection with Supported drops flags this adapter can't decode. If nothing
            // remains, Read returns before touching the per-thread reader.
            var formats = ToFormats(requested & Supported);
            if (formats.Count == 0) return System.Array.Empty<AdapterRead>();

            // This must come before the formats assignment, because PossibleFormats lives on the
            // thread's reader and persists between calls.
            var reader = _perThread.Value;
            reader.Options.PossibleFormats = formats;

            Result[] results;
            try
            {
                // DecodeMultiple can find several symbols in one frame. The Gray8 format tells
                // ZXing that each byte of the packed buffer is one luminance sample.
                results = reader.DecodeMultiple(
                    image.ToPackedPixels(), image.Width, image.Height,
                    RGBLuminanceSource.BitmapFormat.Gray8);
            }
            catch (System.Exception)
            {
                // No barcode / unsupported format / library fault → uniform empty result.
                return System.Array.Empty<AdapterRead>();
            }

            // A null result array counts the same as no barcode.
            if (results == null || results.Length == 0)
                return System.Array.Empty<AdapterRead>();

            var reads = new List<AdapterRead>(results.Length);
            foreach (var result in results)
            {
                // Null entries and results without text are skipped, so every returned read
                // carries a non-empty string.
                if (result == null || string.IsNullOrEmpty(result.Text)) continue;
                // A result whose format is missing from FromFormat's table maps to None and is
                // dropped.
                var symbology = FromFormat(result.BarcodeFormat);
                if (symbology == Symbology.None) continue;
                // A ZXing format can stand for more than one symbology — keep only requested ones.
                if ((symbology & requested) == 0) continue;
                reads.Add(new AdapterRead(result.Text, symbology, BoundsOf(result, image)));
            }

            return reads;
        }

        // Result.ResultPoints → bounding box, clamped into the frame. Linear codes report points
        // on a single line, so a box of height ≤ 2 is widened to the full image height.
        private static BarcodeRegion BoundsOf(Result result, GrayImage image)
        {
            var points = result.ResultPoints;
            if (points == null || points.Length == 0)
                return new BarcodeRegion(0, 0, image.Width, image.Height, 0);

            // The min starts at MaxValue and the max at MinValue, so the first non-null point sets
            // both bounds.
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (var p in points)
            {
                if (p == null) continue;
                if (p.X < minX) minX = p.X;
                if (p.X > maxX) maxX = p.X;
                if (p.Y < minY) minY = p.Y;
                if (p.Y > maxY) maxY = p.Y;
            }
            // This holds only when every point was null: the bounds never moved, so the whole
            // frame is returned.
            if (minX > maxX || minY > maxY)
                return new BarcodeRegion(0, 0, image.Width, image.Height, 0);

            // Float coordinates are truncated toward zero, and negative ones are raised to 0.
            var x = (int)System.Math.Max(0, minX);
            var y = (int)System.Math.Max(0, minY);
            // Example: for points (10,50) and (110,50) in a 640×480 image, width is min(630, 100)
            // = 100. The span is raised to at least 1, and the image.Width - x term keeps the
            // right edge inside the frame.
            var width = (int)System.Math.Min(image.Width - x, System.Math.Max(1, maxX - minX));
            var height = (int)System.Math.Min(image.Height - y, System.Math.Max(1, maxY - minY));
            // In that example maxY - minY = 0, so height is 1. It is then replaced by y = 0 and
            // height = 480.
            if (height <= 2) { y = 0; height = image.Height; }
            return new BarcodeRegion(x, y, width, height, 0);
        }

        // Symbology ⇒ BarcodeFormat list. Note ITF covers both I2of5 and ITF14.
        private static IList<BarcodeFormat> ToFormats(Symbology symbologies)
        {
            var formats = new List<BarcodeFormat>(16);
            // The flag argument may combine several bits; any overlap with the mask adds the
            // format once. Calling Add twice with DataBar adds both RSS formats from one flag.
            void Add(Symbology flag, BarcodeFormat format) { if ((symbologies & flag) != 0) formats.Add(format); }

            Add(Symbology.Code39,                       BarcodeFormat.CODE_39);
            Add(Symbology.Code93,                       BarcodeFormat.CODE_93);
            Add(Symbology.Code128,                      BarcodeFormat.CODE_128);
            Add(Symbology.Codabar,                      BarcodeFormat.CODABAR);
            Add(Symbology.Interleaved2Of5 | Symbology.Itf14, BarcodeFormat.ITF);
            Add(Symbology.Ean13,                        BarcodeFormat.EAN_13);
            Add(Symbology.Ean8,                         BarcodeFormat.EAN_8);
            Add(Symbology.UpcA,                         BarcodeFormat.UPC_A);
            Add(Symbology.UpcE,                         BarcodeFormat.UPC_E);
            Add(Symbology.DataBar,                      BarcodeFormat.RSS_14);
            Add(Symbology.DataBar,                      BarcodeFormat.RSS_EXPANDED);
            Add(Symbology.QrCode,                       BarcodeFormat.QR_CODE);
            Add(Symbology.DataMatrix,                   BarcodeFormat.DATA_MATRIX);
            Add(Symbology.Pdf417,                       BarcodeFormat.PDF_417);
            Add(Symbology.Aztec,                        BarcodeFormat.AZTEC);
            return formats;
        }

        private static Symbology FromFormat(BarcodeFormat format)
        {
            switch (format)
            {
                case BarcodeFormat.CODE_39:         return Symbology.Code39;
                case BarcodeFormat.CODE_93:         return Symbology.Code93;
                case BarcodeFormat.CODE_128:        return Symbology.Code128;
                case BarcodeFormat.CODABAR:         return Symbology.Codabar;
                // ITF reads are reported as Interleaved2Of5. Read's requested-mask check then
                // decides whether they are kept.
                case BarcodeFormat.ITF:             return Symbology.Interleaved2Of5;
                case BarcodeFormat.EAN_13:          return Symbology.Ean13;
                case BarcodeFormat.EAN_8:           return Symbology.Ean8;
                case BarcodeFormat.UPC_A:           return Symbology.UpcA;
                case BarcodeFormat.UPC_E:           return Symbology.UpcE;
                // Both RSS formats collapse to the single DataBar flag.
                case BarcodeFormat.RSS_14:
                case BarcodeFormat.RSS_EXPANDED:    return Symbology.DataBar;
                case BarcodeFormat.QR_CODE:         return Symbology.QrCode;
                case BarcodeFormat.DATA_MATRIX:     return Symbology.DataMatrix;
                case BarcodeFormat.PDF_417:         return Symbology.Pdf417;
                case BarcodeFormat.AZTEC:           return Symbology.Aztec;
                default:                            return Symbology.None;
            }
        }
    }
}
