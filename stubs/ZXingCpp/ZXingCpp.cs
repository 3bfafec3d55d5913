// Stand-in for the ZXingCpp managed wrapper: the types its callers use; decoding reports the zxing-cpp native library missing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZXingCpp
{
    public enum ImageFormat
    {
        Lum,
    }

    public enum BarcodeFormat
    {
        None,
        Aztec,
        Codabar,
        Code39,
        Code93,
        Code128,
        DataBar,
        DataBarExpanded,
        DataBarExpandedStacked,
        DataBarLimited,
        DataMatrix,
        EAN8,
        EAN13,
        ITF,
        MicroQRCode,
        PDF417,
        QRCode,
        RMQRCode,
        UPCA,
        UPCE,
    }

    /// <summary>A set of formats, parsed from names joined with '|' (spaces, '-' and '_' ignored, any case).</summary>
    public sealed class BarcodeFormats
    {
        private readonly List<BarcodeFormat> _formats;

        private BarcodeFormats(List<BarcodeFormat> formats)
        {
            _formats = formats;
        }

        public static BarcodeFormats Parse(string names)
        {
            var formats = new List<BarcodeFormat>();
            foreach (string name in names.Split('|'))
            {
                string key = new string(name.Where(c => c != ' ' && c != '-' && c != '_').ToArray());
                if (!Enum.TryParse(key, true, out BarcodeFormat format) || format == BarcodeFormat.None)
                {
                    throw new ArgumentException("Unknown barcode format: " + name, nameof(names));
                }
                formats.Add(format);
            }
            return new BarcodeFormats(formats);
        }
    }

    /// <summary>A view of caller-owned pixels; nothing reads them, as decoding is not available.</summary>
    public sealed class ImageView
    {
        public ImageView(IntPtr data, int width, int height, ImageFormat format, int rowStride, int pixStride)
        {
        }
    }

    public sealed class ReaderOptions : IDisposable
    {
        public BarcodeFormats Formats { get; set; }
        public bool TryHarder { get; set; }
        public bool TryRotate { get; set; }
        public bool TryInvert { get; set; }
        public bool TryDownscale { get; set; }
        public bool IsPure { get; set; }
        public int MaxNumberOfSymbols { get; set; }

        public void Dispose()
        {
        }
    }

    public struct PointI
    {
        public int X { get; }
        public int Y { get; }
    }

    public sealed class Position
    {
        public PointI TopLeft { get; }
        public PointI TopRight { get; }
        public PointI BottomRight { get; }
        public PointI BottomLeft { get; }
    }

    /// <summary>A decoded symbol; never made here, as decoding is not available.</summary>
    public sealed class Barcode : IDisposable
    {
        private Barcode()
        {
        }

        public bool IsValid { get; }
        public string Text { get; }
        public BarcodeFormat Format { get; }
        public Position Position { get; }

        public void Dispose()
        {
        }
    }

    public static class BarcodeReader
    {
        public static Barcode[] Read(ImageView image, ReaderOptions options)
        {
            throw new DllNotFoundException("The zxing-cpp native library (C API) is not available on this machine.");
        }
    }
}
