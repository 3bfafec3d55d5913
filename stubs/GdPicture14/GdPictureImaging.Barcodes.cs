// Stand-in for GdPicture.NET 14: the barcode readers (handed on to ZXing.Net where it reads the symbology) and the Code 128 writer.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZXing;

namespace GdPicture14
{
    public partial class GdPictureImaging
    {
        /// <summary>One symbol found by a reader: its value, symbology and corners (top-left, top-right, bottom-right, bottom-left).</summary>
        private sealed class Found
        {
            public string Value;
            public BarcodeFormat Format;
            public int[] X;
            public int[] Y;
        }

        private static readonly Dictionary<Barcode1DReaderType, BarcodeFormat> LinearFormats = new Dictionary<Barcode1DReaderType, BarcodeFormat>
        {
            { Barcode1DReaderType.Barcode1DReaderCode39, BarcodeFormat.CODE_39 },
            { Barcode1DReaderType.Barcode1DReaderCode93, BarcodeFormat.CODE_93 },
            { Barcode1DReaderType.Barcode1DReaderCode128, BarcodeFormat.CODE_128 },
            { Barcode1DReaderType.Barcode1DReaderCodabar, BarcodeFormat.CODABAR },
            { Barcode1DReaderType.Barcode1DReaderInterleaved2of5, BarcodeFormat.ITF },
            { Barcode1DReaderType.Barcode1DReaderEAN13, BarcodeFormat.EAN_13 },
            { Barcode1DReaderType.Barcode1DReaderEAN8, BarcodeFormat.EAN_8 },
            { Barcode1DReaderType.Barcode1DReaderUPCA, BarcodeFormat.UPC_A },
            { Barcode1DReaderType.Barcode1DReaderUPCE, BarcodeFormat.UPC_E },
        };

        private List<Found> _linear = new List<Found>();
        private List<Found> _qr = new List<Found>();
        private List<Found> _microQr = new List<Found>();
        private List<Found> _dataMatrix = new List<Found>();
        private List<Found> _pdf417 = new List<Found>();
        private List<Found> _aztec = new List<Found>();
        private List<Found> _patch = new List<Found>();

        #region 1D reader

        /// <param name="types">The 1D types looked for; Barcode1DReaderNone looks for all.</param>
        /// <param name="deepScan">True also tries inverted and turned images, more slowly.</param>
        /// <param name="expectedCount">Reading stops at this many symbols; 0 or less reads all.</param>
        public GdPictureStatus Barcode1DReaderDoScan(int imageId, Barcode1DReaderScanMode scanMode, Barcode1DReaderType types, bool deepScan, int expectedCount)
        {
            var formats = LinearFormats.Where(f => types == Barcode1DReaderType.Barcode1DReaderNone || (types & f.Key) != 0).Select(f => f.Value).ToList();
            if (formats.Count == 0)
            {
                // None of the requested types is one ZXing.Net reads.
                _linear = new List<Found>();
                return _status = GdPictureStatus.NotImplemented;
            }
            return Scan(imageId, formats, scanMode == Barcode1DReaderScanMode.BestQuality, deepScan, expectedCount, ref _linear);
        }

        public void Barcode1DReaderClear()
        {
            _linear = new List<Found>();
        }

        public int Barcode1DReaderGetBarcodeCount()
        {
            return _linear.Count;
        }

        public Barcode1DReaderType Barcode1DReaderGetBarcodeType(int index)
        {
            var found = At(_linear, index);
            return found == null ? Barcode1DReaderType.Barcode1DReaderNone : LinearFormats.First(f => f.Value == found.Format).Key;
        }

        public string Barcode1DReaderGetBarcodeValue(int index)
        {
            return At(_linear, index)?.Value ?? "";
        }

        /// <summary>Whether the symbology carries a check character that the read verified.</summary>
        public bool Barcode1DReaderBarcodeHasChecksum(int index)
        {
            switch (At(_linear, index)?.Format)
            {
                case BarcodeFormat.EAN_13:
                case BarcodeFormat.EAN_8:
                case BarcodeFormat.UPC_A:
                case BarcodeFormat.UPC_E:
                case BarcodeFormat.CODE_128:
                case BarcodeFormat.CODE_93:
                    return true;
                default:
                    return false;
            }
        }

        public int Barcode1DReaderGetBarcodeX1(int index) => Corner(_linear, index, 0, true);
        public int Barcode1DReaderGetBarcodeX2(int index) => Corner(_linear, index, 1, true);
        public int Barcode1DReaderGetBarcodeX3(int index) => Corner(_linear, index, 2, true);
        public int Barcode1DReaderGetBarcodeX4(int index) => Corner(_linear, index, 3, true);
        public int Barcode1DReaderGetBarcodeY1(int index) => Corner(_linear, index, 0, false);
        public int Barcode1DReaderGetBarcodeY2(int index) => Corner(_linear, index, 1, false);
        public int Barcode1DReaderGetBarcodeY3(int index) => Corner(_linear, index, 2, false);
        public int Barcode1DReaderGetBarcodeY4(int index) => Corner(_linear, index, 3, false);

        #endregion

        #region 2D readers

        public GdPictureStatus BarcodeQRReaderDoScan(int imageId, BarcodeQRReaderScanMode scanMode, int expectedCount)
        {
            return Scan(imageId, new[] { BarcodeFormat.QR_CODE }, scanMode == BarcodeQRReaderScanMode.BestQuality, false, expectedCount, ref _qr);
        }

        public int BarcodeQRReaderGetBarcodeCount() => _qr.Count;
        public string BarcodeQRReaderGetBarcodeValue(int index) => At(_qr, index)?.Value ?? "";
        public int BarcodeQRReaderGetBarcodeX1(int index) => Corner(_qr, index, 0, true);
        public int BarcodeQRReaderGetBarcodeX2(int index) => Corner(_qr, index, 1, true);
        public int BarcodeQRReaderGetBarcodeY1(int index) => Corner(_qr, index, 0, false);
        public int BarcodeQRReaderGetBarcodeY4(int index) => Corner(_qr, index, 3, false);
        public void BarcodeQRReaderClear() => _qr = new List<Found>();

        /// <summary>ZXing.Net reads no Micro QR symbols, so this reader reports NotImplemented.</summary>
        public GdPictureStatus BarcodeMicroQRReaderDoScan(int imageId, BarcodeQRReaderScanMode scanMode, int expectedCount)
        {
            _microQr = new List<Found>();
            return _status = GdPictureStatus.NotImplemented;
        }

        public int BarcodeMicroQRReaderGetBarcodeCount() => _microQr.Count;
        public string BarcodeMicroQRReaderGetBarcodeValue(int index) => At(_microQr, index)?.Value ?? "";
        public int BarcodeMicroQRReaderGetBarcodeX1(int index) => Corner(_microQr, index, 0, true);
        public int BarcodeMicroQRReaderGetBarcodeX2(int index) => Corner(_microQr, index, 1, true);
        public int BarcodeMicroQRReaderGetBarcodeY1(int index) => Corner(_microQr, index, 0, false);
        public int BarcodeMicroQRReaderGetBarcodeY4(int index) => Corner(_microQr, index, 3, false);
        public void BarcodeMicroQRReaderClear() => _microQr = new List<Found>();

        public GdPictureStatus BarcodeDataMatrixReaderDoScan(int imageId, BarcodeDataMatrixReaderScanMode scanMode, int expectedCount)
        {
            return Scan(imageId, new[] { BarcodeFormat.DATA_MATRIX }, scanMode == BarcodeDataMatrixReaderScanMode.BestQuality, false, expectedCount, ref _dataMatrix);
        }

        public int BarcodeDataMatrixReaderGetBarcodeCount() => _dataMatrix.Count;
        public string BarcodeDataMatrixReaderGetBarcodeValue(int index) => At(_dataMatrix, index)?.Value ?? "";
        public int BarcodeDataMatrixReaderGetBarcodeX1(int index) => Corner(_dataMatrix, index, 0, true);
        public int BarcodeDataMatrixReaderGetBarcodeX2(int index) => Corner(_dataMatrix, index, 1, true);
        public int BarcodeDataMatrixReaderGetBarcodeY1(int index) => Corner(_dataMatrix, index, 0, false);
        public int BarcodeDataMatrixReaderGetBarcodeY4(int index) => Corner(_dataMatrix, index, 3, false);
        public void BarcodeDataMatrixReaderClear() => _dataMatrix = new List<Found>();

        public GdPictureStatus BarcodePDF417ReaderDoScan(int imageId, BarcodePDF417ReaderScanMode scanMode, int expectedCount)
        {
            return Scan(imageId, new[] { BarcodeFormat.PDF_417 }, scanMode == BarcodePDF417ReaderScanMode.BestQuality, false, expectedCount, ref _pdf417);
        }

        public int BarcodePDF417ReaderGetBarcodeCount() => _pdf417.Count;
        public string BarcodePDF417ReaderGetBarcodeValue(int index) => At(_pdf417, index)?.Value ?? "";
        public int BarcodePDF417ReaderGetBarcodeX1(int index) => Corner(_pdf417, index, 0, true);
        public int BarcodePDF417ReaderGetBarcodeX2(int index) => Corner(_pdf417, index, 1, true);
        public int BarcodePDF417ReaderGetBarcodeY1(int index) => Corner(_pdf417, index, 0, false);
        public int BarcodePDF417ReaderGetBarcodeY4(int index) => Corner(_pdf417, index, 3, false);
        public void BarcodePDF417ReaderClear() => _pdf417 = new List<Found>();

        public GdPictureStatus BarcodeAztecReaderDoScan(int imageId, BarcodeAztecReaderScanMode scanMode, int expectedCount)
        {
            return Scan(imageId, new[] { BarcodeFormat.AZTEC }, scanMode == BarcodeAztecReaderScanMode.BestQuality, false, expectedCount, ref _aztec);
        }

        public int BarcodeAztecReaderGetBarcodeCount() => _aztec.Count;
        public string BarcodeAztecReaderGetBarcodeValue(int index) => At(_aztec, index)?.Value ?? "";
        public int BarcodeAztecReaderGetBarcodeX1(int index) => Corner(_aztec, index, 0, true);
        public int BarcodeAztecReaderGetBarcodeX2(int index) => Corner(_aztec, index, 1, true);
        public int BarcodeAztecReaderGetBarcodeY1(int index) => Corner(_aztec, index, 0, false);
        public int BarcodeAztecReaderGetBarcodeY4(int index) => Corner(_aztec, index, 3, false);
        public void BarcodeAztecReaderClear() => _aztec = new List<Found>();

        #endregion

        #region Patch code reader

        /// <summary>ZXing.Net reads no patch codes, so this reader reports NotImplemented.</summary>
        public GdPictureStatus PatchCodeReaderDoScan(int imageId)
        {
            _patch = new List<Found>();
            return _status = GdPictureStatus.NotImplemented;
        }

        public int PatchCodeReaderGetCodeCount() => _patch.Count;
        public PatchCodeType PatchCodeReaderGetCodeType(int index)
        {
            At(_patch, index);
            return PatchCodeType.PatchCodeTypeUnknown;
        }

        public int PatchCodeReaderGetCodeX1(int index) => Corner(_patch, index, 0, true);
        public int PatchCodeReaderGetCodeX2(int index) => Corner(_patch, index, 1, true);
        public int PatchCodeReaderGetCodeY1(int index) => Corner(_patch, index, 0, false);
        public int PatchCodeReaderGetCodeY4(int index) => Corner(_patch, index, 3, false);

        #endregion

        #region 1D writer

        /// <summary>Modules (narrowest bars) the symbol needs, so the least width in pixels it can be drawn in.</summary>
        public int Barcode1DWriteGetMinWidth(Barcode1DWriterType type, string data)
        {
            try
            {
                _status = GdPictureStatus.OK;
                return new ZXing.OneD.Code128Writer().encode(data).Length;
            }
            catch (ArgumentException)
            {
                _status = GdPictureStatus.BarcodeInvalidData;
                return 0;
            }
        }

        /// <summary>Draws the symbol's bars in the colour over the area, stretched to fill its width.</summary>
        public GdPictureStatus Barcode1DWrite(int imageId, Barcode1DWriterType type, string data, int left, int top, int width, int height, Color color, BarcodeAlign align)
        {
            var image = Find(imageId);
            if (image == null)
            {
                return _status;
            }
            var frame = image.Current;
            if (left < 0 || top < 0 || width <= 0 || height <= 0 || left + width > frame.Width || top + height > frame.Height)
            {
                return _status = GdPictureStatus.InvalidParameter;
            }

            bool[] modules;
            try
            {
                modules = new ZXing.OneD.Code128Writer().encode(data);
            }
            catch (ArgumentException)
            {
                return _status = GdPictureStatus.BarcodeInvalidData;
            }
            if (modules.Length > width)
            {
                return _status = GdPictureStatus.BarcodeInvalidDestinationSize;
            }

            for (int x = 0; x < width; x++)
            {
                if (!modules[(long)x * modules.Length / width])
                {
                    continue;
                }
                for (int y = top; y < top + height; y++)
                {
                    int i = (y * frame.Width + left + x) * 4;
                    frame.Pixels[i] = color.B;
                    frame.Pixels[i + 1] = color.G;
                    frame.Pixels[i + 2] = color.R;
                    frame.Pixels[i + 3] = 255;
                }
            }
            return _status = GdPictureStatus.OK;
        }

        #endregion

        private GdPictureStatus Scan(int imageId, IList<BarcodeFormat> formats, bool tryHarder, bool deep, int expectedCount, ref List<Found> results)
        {
            results = new List<Found>();
            var image = Find(imageId);
            if (image == null)
            {
                return _status;
            }

            var frame = image.Current;
            if (_roi.HasValue)
            {
                var roi = Rectangle.Intersect(_roi.Value, new Rectangle(0, 0, frame.Width, frame.Height));
                if (roi.Width <= 0 || roi.Height <= 0)
                {
                    return _status = GdPictureStatus.InvalidParameter;
                }
                frame = frame.Crop(roi.X, roi.Y, roi.Width, roi.Height);
            }

            var gray = frame.ToGray();
            var reader = new BarcodeReaderGeneric { AutoRotate = deep, TryInverted = deep };
            reader.Options.PossibleFormats = formats;
            reader.Options.TryHarder = tryHarder || deep;
            var decoded = reader.DecodeMultiple(new RGBLuminanceSource(gray, frame.Width, frame.Height, RGBLuminanceSource.BitmapFormat.Gray8)) ?? new Result[0];
            foreach (var result in decoded)
            {
                if (result.ResultPoints == null || result.ResultPoints.Length == 0)
                {
                    continue;
                }
                int[] box = SymbolBox(gray, frame.Width, frame.Height, result.ResultPoints);
                int right = box[0] + box[2] - 1, bottom = box[1] + box[3] - 1;
                results.Add(new Found
                {
                    Value = result.Text,
                    Format = result.BarcodeFormat,
                    X = new[] { box[0], right, right, box[0] },
                    Y = new[] { box[1], box[1], bottom, bottom },
                });
                if (expectedCount > 0 && results.Count == expectedCount)
                {
                    break;
                }
            }
            return _status = GdPictureStatus.OK;
        }

        /// <summary>
        /// ZXing reports finder centres or the ends of one scan line; the box around them is grown while a dark pixel
        /// touches its edge, so it stops at the symbol's quiet zone. Returns x, y, width, height.
        /// </summary>
        private static int[] SymbolBox(byte[] gray, int width, int height, ResultPoint[] points)
        {
            int x0 = Clamp((int)points.Min(p => p.X), width), x1 = Clamp((int)points.Max(p => p.X), width);
            int y0 = Clamp((int)points.Min(p => p.Y), height), y1 = Clamp((int)points.Max(p => p.Y), height);
            bool grown = true;
            while (grown)
            {
                grown = false;
                if (y0 > 0 && AnyDark(gray, width, x0, x1, y0 - 1, y0 - 1)) { y0--; grown = true; }
                if (y1 < height - 1 && AnyDark(gray, width, x0, x1, y1 + 1, y1 + 1)) { y1++; grown = true; }
                if (x0 > 0 && AnyDark(gray, width, x0 - 1, x0 - 1, y0, y1)) { x0--; grown = true; }
                if (x1 < width - 1 && AnyDark(gray, width, x1 + 1, x1 + 1, y0, y1)) { x1++; grown = true; }
            }
            return new[] { x0, y0, x1 - x0 + 1, y1 - y0 + 1 };
        }

        private static bool AnyDark(byte[] gray, int width, int xFrom, int xTo, int yFrom, int yTo)
        {
            for (int y = yFrom; y <= yTo; y++)
            {
                for (int x = xFrom; x <= xTo; x++)
                {
                    if (gray[y * width + x] < 128)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static int Clamp(int value, int size)
        {
            return Math.Max(0, Math.Min(size - 1, value));
        }

        /// <param name="index">1 for the first symbol.</param>
        private Found At(List<Found> found, int index)
        {
            if (index < 1 || index > found.Count)
            {
                _status = GdPictureStatus.InvalidParameter;
                return null;
            }
            _status = GdPictureStatus.OK;
            return found[index - 1];
        }

        private int Corner(List<Found> found, int index, int corner, bool x)
        {
            var symbol = At(found, index);
            return symbol == null ? 0 : (x ? symbol.X[corner] : symbol.Y[corner]);
        }
    }
}
