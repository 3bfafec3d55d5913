// Stand-in for IronOcr: barcode reading for ReadBarCodes, handed on to ZXing.Net.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using ZXing;

namespace IronOcr
{
    internal static class BarcodeScanner
    {
        private static readonly Dictionary<BarcodeFormat, OcrResult.BarcodeEncoding> Encodings = new Dictionary<BarcodeFormat, OcrResult.BarcodeEncoding>
        {
            { BarcodeFormat.CODE_39, OcrResult.BarcodeEncoding.Code39 },
            { BarcodeFormat.ITF, OcrResult.BarcodeEncoding.Interleaved2of5 },
            { BarcodeFormat.EAN_13, OcrResult.BarcodeEncoding.EAN13 },
            { BarcodeFormat.CODE_128, OcrResult.BarcodeEncoding.Code128 },
            { BarcodeFormat.EAN_8, OcrResult.BarcodeEncoding.EAN8 },
            { BarcodeFormat.PDF_417, OcrResult.BarcodeEncoding.PDF417 },
            { BarcodeFormat.CODABAR, OcrResult.BarcodeEncoding.Codabar },
            { BarcodeFormat.UPC_A, OcrResult.BarcodeEncoding.UPCA },
            { BarcodeFormat.UPC_E, OcrResult.BarcodeEncoding.UPCE },
            { BarcodeFormat.CODE_93, OcrResult.BarcodeEncoding.Code93 },
            { BarcodeFormat.AZTEC, OcrResult.BarcodeEncoding.Aztec },
            { BarcodeFormat.DATA_MATRIX, OcrResult.BarcodeEncoding.DataMatrix },
            { BarcodeFormat.QR_CODE, OcrResult.BarcodeEncoding.QRCode },
        };

        internal static OcrResult.Barcode[] Read(Bitmap page)
        {
            int width = page.Width, height = page.Height;
            byte[] gray = ToGray(page);
            var reader = new BarcodeReaderGeneric();
            reader.Options.TryHarder = true;
            reader.Options.PossibleFormats = Encodings.Keys.ToList();
            var results = reader.DecodeMultiple(new RGBLuminanceSource(gray, width, height, RGBLuminanceSource.BitmapFormat.Gray8)) ?? new Result[0];

            var barcodes = new List<OcrResult.Barcode>();
            foreach (var result in results)
            {
                if (result.ResultPoints == null || result.ResultPoints.Length == 0)
                {
                    continue;
                }

                var barcode = new OcrResult.Barcode(result.Text, Encodings[result.BarcodeFormat]);
                int[] box = SymbolBox(gray, width, height, result.ResultPoints);
                barcode.X = box[0];
                barcode.Y = box[1];
                barcode.Width = box[2];
                barcode.Height = box[3];
                barcodes.Add(barcode);
            }
            return barcodes.ToArray();
        }

        private static byte[] ToGray(Bitmap page)
        {
            using (var argb = new Bitmap(page.Width, page.Height, PixelFormat.Format32bppArgb))
            {
                using (var g = Graphics.FromImage(argb))
                {
                    g.Clear(Color.White);
                    g.DrawImage(page, 0, 0, page.Width, page.Height);
                }

                var data = argb.LockBits(new System.Drawing.Rectangle(0, 0, page.Width, page.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    var row = new byte[page.Width * 4];
                    var gray = new byte[page.Width * page.Height];
                    for (int y = 0; y < page.Height; y++)
                    {
                        Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), row, 0, row.Length);
                        for (int x = 0; x < page.Width; x++)
                        {
                            gray[y * page.Width + x] = (byte)((row[x * 4] * 29 + row[x * 4 + 1] * 150 + row[x * 4 + 2] * 77) >> 8);
                        }
                    }
                    return gray;
                }
                finally
                {
                    argb.UnlockBits(data);
                }
            }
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
    }
}
