/*
 * Turns a GdPicture page into a BarVision grayscale image and the decoded barcodes back into
 * BarcodeInfo records. ReadBarcodes copies the page as 24-bit pixels and maps the requested
 * GdPicture barcode flags to BarVision symbologies through the _map table. It then decodes with a
 * reader built for that call, and maps each found symbology back through the same table.
 * IsAvailable tells whether a BarVisionReader can be constructed at all.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Dravobex.Selmetec.BarVision;

namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding {
    /// <summary>
    /// Reads the barcodes of a GdPicture image with BarVision. Returns null when BarVision cannot
    /// read the page or finds nothing, so the caller falls back to GdPicture.
    /// </summary>
    internal static class BarVisionBridge {
        /// <summary>
        /// Lazy runs this probe at most once; a failed construction is logged and false is cached,
        /// so later calls never retry.
        /// </summary>
        private static readonly Lazy<bool> _available = new Lazy<bool>(() => {
            try {
                using (new BarVisionReader()) {
                    return true;
                }
            }
            catch (Exception ex) {
                LogHelper.Log(ex, System.Diagnostics.TraceEventType.Warning, "Imaging");
                return false;
            }
        });

        public static bool IsAvailable {
            get { return _available.Value; }
        }

        public static BarcodeInfo[] ReadBarcodes(Utility.GdImage gdImage, int imageID, Utility.GdImage.BarcodeType barcodeType, bool preferFastProfile) {
            GrayImage image;
            // Cloning to Format24bppRgb fixes the layout at three bytes per pixel, whatever the
            // source format, which matches the channel count of 3 passed to FromColor below.
            using (Bitmap bitmap = gdImage.GetBitmap(imageID))
            using (Bitmap bgr = bitmap.Clone(new Rectangle(0, 0, bitmap.Width, bitmap.Height), PixelFormat.Format24bppRgb)) {
                BitmapData data = bgr.LockBits(new Rectangle(0, 0, bgr.Width, bgr.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                try {
                    // Stride * Height copies each row with its padding, and Stride is passed on so
                    // every row's start is found; e.g. width 10 gives 30 pixel bytes in a row
                    // padded to a stride of 32.
                    byte[] pixels = new byte[data.Stride * data.Height];
                    Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
                    image = GrayImage.FromColor(pixels, data.Width, data.Height, 3, data.Stride);
                }
                finally {
                    // The bits are unlocked even when the copy fails; GrayImage is built from the
                    // managed array, so both bitmaps can be disposed afterwards.
                    bgr.UnlockBits(data);
                }
            }

            var options = new BarVisionOptions {
                Profile = preferFastProfile ? DecodeProfile.Fast : DecodeProfile.Accurate,
                Symbologies = ToSymbology(barcodeType)
            };
            // None means no requested type has a BarVision counterpart, so no reader is created.
            if (options.Symbologies == Symbology.None) {
                return null;
            }
            ReadResult result;
            using (var reader = new BarVisionReader(options)) {
                result = reader.Read(image);
            }
            // A failed read and a read that found nothing are treated alike.
            if (!result.Succeeded || result.Count == 0) {
                return null;
            }

            var barcodes = new List<BarcodeInfo>();
            foreach (Barcode barcode in result) {
                // Region coordinates are narrowed to short; Right and Bottom are computed as X +
                // Width and Y + Height.
                barcodes.Add(new BarcodeInfo {
                    Value = barcode.Value,
                    Type = ToBarcodeType(barcode.Symbology),
                    Left = (short)barcode.Region.X,
                    Top = (short)barcode.Region.Y,
                    Right = (short)(barcode.Region.X + barcode.Region.Width),
                    Bottom = (short)(barcode.Region.Y + barcode.Region.Height),
                    IsUnlocalized = barcode.IsUnlocalized
                });
            }
            return barcodes.ToArray();
        }

        /// <summary>
        /// Both conversions share this table, so the first pair whose symbology matches decides the
        /// type ToBarcodeType returns.
        /// </summary>
        private static readonly KeyValuePair<Utility.GdImage.BarcodeType, Symbology>[] _map = {
            new KeyValuePair<Utility.GdImage.BarcodeType, Symbology>(Utility.GdImage.BarcodeType.Code39, Symbology.Code39),
            new KeyValuePair<Utility.GdImage.BarcodeType, Symbology>(Utility.GdImage.BarcodeType.Code128, Symbology.Code128),
            new KeyValuePair<Utility.GdImage.BarcodeType, Symbology>(Utility.GdImage.BarcodeType.Code93, Symbology.Code93),
            new KeyValuePair<Utility.GdImage.BarcodeType, Symbology>(Utility.GdImage.BarcodeType.Codabar, Symbology.Codabar),
            new KeyValuePair<Utility.GdImage.BarcodeType, Symbology>(Utility.GdImage.BarcodeType.Interleaved2of5, Symbology.Interleaved2Of5),
            new KeyValuePair<Utility.GdImage.BarcodeType, Symbology>(Utility.GdImage.BarcodeType.Industrial2of5, Symbology.Industrial2Of5),
            new KeyValuePair<Utility.GdImage.BarcodeType, Symbology>(Utility.GdImage.BarcodeType.Ean13, Symbology.Ean13),
            new KeyValuePair<Utility.GdImage.BarcodeType, Symbology>(Utility.GdImage.BarcodeType.Ean8, Symbology.Ean8),
            new KeyValuePair<Utility.GdImage.BarcodeType, Symbology>(Utility.GdImage.BarcodeType.UpcA, Symbology.UpcA),
            new KeyValuePair<Utility.GdImage.BarcodeType, Symbology>(Utility.GdImage.BarcodeType.UpcE, Symbology.UpcE)
        };

        /// <summary>
        /// Any reads every symbology; otherwise the flags map one to one, and a type with no
        /// BarVision counterpart selects none.
        /// </summary>
        private static Symbology ToSymbology(Utility.GdImage.BarcodeType barcodeType) {
            if (barcodeType == Utility.GdImage.BarcodeType.Any) {
                return Symbology.All;
            }
            Symbology symbologies = Symbology.None;
            foreach (var pair in _map) {
                // A pair counts only when all of its flag bits are in the request; e.g. Code39 |
                // Ean13 selects Symbology.Code39 | Symbology.Ean13.
                if ((barcodeType & pair.Key) == pair.Key) {
                    symbologies |= pair.Value;
                }
            }
            return symbologies;
        }

        private static Utility.GdImage.BarcodeType ToBarcodeType(Symbology symbology) {
            // Only an exact equality matches, so a combined or unmapped symbology falls through to
            // Any.
            foreach (var pair in _map) {
                if (pair.Value == symbology) {
                    return pair.Key;
                }
            }
            return Utility.GdImage.BarcodeType.Any;
        }
    }
}
