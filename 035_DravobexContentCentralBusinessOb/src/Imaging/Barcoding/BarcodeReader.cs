using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding {
    /// <summary>
    /// Every scan goes through the single _GdImage, and its barcode reader state is cleared after
    /// each scan.
    /// </summary>
    public class BarcodeReader {
        private Utility.GdImage _GdImage;

        [System.Runtime.InteropServices.DllImport("kernel32.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern System.IntPtr GlobalLock(System.IntPtr handle);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool GlobalUnlock(System.IntPtr handle);

        private float _closeEnoughInInches = 1f;

        public BarcodeReader(Utility.GdImage gdImage) {
            _GdImage = gdImage;
        }
        public BarcodeReader() {
            _GdImage = new Utility.GdImage(null);
        }

        /// <summary>
        /// imageID stays 0 if loading throws, so the finally releases only an image this call
        /// created.
        /// </summary>
        public BarcodeInfo[] ReadBarcodes(string filePath, Utility.GdImage.BarcodeType barcodeType, Utility.GdImage.ScanMode scanMode) {
            int imageID = 0;
            try {
                //Create the image to be scanned.
                imageID = _GdImage.LoadImage(filePath);

                BarcodeInfo[] barcodes = ReadBarcodes(imageID, barcodeType, scanMode, null, null);
                return barcodes;
            }
            finally {
                if (imageID != 0) {
                    _GdImage.ReleaseImage(imageID);
                }
            }
        }

        public BarcodeInfo[] ReadBarcodes(byte[] data, Utility.GdImage.BarcodeType barcodeType, Utility.GdImage.ScanMode scanMode) {
            int imageID = 0;
            try {
                //Create the image to be scanned.
                imageID = _GdImage.LoadImage(data);

                BarcodeInfo[] barcodes = ReadBarcodes(imageID, barcodeType, scanMode, null, null);
                return barcodes;
            }
            finally {
                if (imageID != 0) {
                    _GdImage.ReleaseImage(imageID);
                }
            }
        }

        /// <summary>
        /// Selects the scanning engine used by <see cref="ReadBarcodes(int, Utility.GdImage.BarcodeType, Utility.GdImage.ScanMode, decimal?, decimal?, bool)"/>
        /// and everything layered on top of it.
        /// </summary>
        public BarcodeEngineKind Engine { get; set; }

        /// <summary>
        /// Passed on to <see cref="BarVisionBridge"/> when <see cref="Engine"/> is
        /// <see cref="BarcodeEngineKind.BarVision"/>. Returning <c>null</c> from
        /// <see cref="BarVisionBridge"/> still falls back to GdPicture.
        /// Ignored by the GdPicture path.
        /// </summary>
        public bool PreferFastProfile { get; set; }

        public BarcodeInfo[] ReadBarcodes(int imageID, Utility.GdImage.BarcodeType barcodeType, Utility.GdImage.ScanMode scanMode, decimal? leftInches, decimal? topInches, bool focusReadOperationOnBarcodeType = false) {
            // A BarVision result is returned as is, without the despeckled second pass or the
            // merge. A null result falls through to GdPicture.
            if (Engine == BarcodeEngineKind.BarVision && BarVisionBridge.IsAvailable) {
                BarcodeInfo[] fast = BarVisionBridge.ReadBarcodes(_GdImage, imageID, barcodeType, PreferFastProfile);
                if (fast != null) return fast;
            }

            BarcodeInfo[] firstPass = new BarcodeInfo[0];
            BarcodeInfo[] secondPass = new BarcodeInfo[0];
            List<BarcodeInfo> results = new List<BarcodeInfo>();
            int clonedImgID = 0;

            try {
                //Read the image with the default settings.
                firstPass = ReadBarcodesPrivate(imageID, barcodeType, scanMode, leftInches, topInches, focusReadOperationOnBarcodeType);

                //Now read the image again, but despeckle the image first.
                clonedImgID = _GdImage.CreateClonedGdPictureImage(imageID);
                // The despeckle runs on a clone, so the caller's image is not altered.
                _GdImage.FxDespeckleMore(clonedImgID);
                secondPass = ReadBarcodesPrivate(clonedImgID, barcodeType, scanMode, leftInches, topInches, focusReadOperationOnBarcodeType);

                // Rectangles are built for the overlap test. A Bottom that is not positive gives a
                // height of 10 so the rectangle still has area. For example, Left 100, Top 200,
                // Right 260, Bottom 0 gives (100, 200, 160, 10).
                var firstRects = firstPass.Select(x => new Rectangle(x.Left, x.Top, Math.Abs(x.Right - x.Left), x.Bottom > 0 ? Math.Abs(x.Bottom - x.Top) : 10));
                var secondRects = secondPass.Select(x => new Rectangle(x.Left, x.Top, Math.Abs(x.Right - x.Left), x.Bottom > 0 ? Math.Abs(x.Bottom - x.Top) : 10));

                // First-pass barcodes always come first and take precedence over overlapping
                // second-pass ones.
                results.AddRange(firstPass);

                int i = -1;
                // i tracks secondPass in step with secondRects, since Select keeps order. A
                // second-pass barcode is dropped when its rectangle intersects any first-pass
                // rectangle, whatever its value.
                foreach (var rect in secondRects) {
                    i++;
                    var tmpRect = rect;
                    var duplicate = firstRects.Any(x => x.IntersectsWith(tmpRect));

                    if (!duplicate) {
                        results.Add(secondPass[i]);
                    }
                }
            }
            finally {
                // The clone is released even when a pass throws.
                if (clonedImgID != 0) {
                    _GdImage.ReleaseImage(clonedImgID);
                }
            }

            return results.ToArray();
        }

        private BarcodeInfo[] ReadBarcodesPrivate(int imageID, Utility.GdImage.BarcodeType barcodeType, Utility.GdImage.ScanMode scanMode, decimal? leftInches, decimal? topInches, bool focusReadOperationOnBarcodeType = false) {
            List<BarcodeInfo> results = new List<BarcodeInfo>();

            try {
                Utility.GdImage.Status status = Utility.GdImage.Status.OK;

                //Scan the whole image.
                if (focusReadOperationOnBarcodeType) {
                    status = _GdImage.Barcode1DReaderDoScan(imageID, scanMode, barcodeType);
                }
                else {
                    // Without focus the scan is given None, and the type check in the loop below
                    // does the filtering.
                    status = _GdImage.Barcode1DReaderDoScan(imageID, scanMode, Utility.GdImage.BarcodeType.None);
                }
                
                if (status != Utility.GdImage.Status.OK) {
                    //Clear the bar code reader and restart - sometimes the initial pass fails, but subsequent passes work flawlessly.
                    _GdImage.Barcode1DReaderClear();

                    //Reset the ROI (region of interest).
                    _GdImage.ResetROI();

                    //Now read the image again.
                    if (focusReadOperationOnBarcodeType) {
                        status = _GdImage.Barcode1DReaderDoScan(imageID, scanMode, barcodeType);
                    }
                    else {
                        status = _GdImage.Barcode1DReaderDoScan(imageID, scanMode, Utility.GdImage.BarcodeType.None);
                    }
                }

                // A second failure yields an empty array rather than an exception.
                if (status != Utility.GdImage.Status.OK) {
                    return results.ToArray();
                }

                int barCodeCount = _GdImage.Barcode1DReaderGetBarcodeCount();
                // Reader indices are 1-based.
                for (int bc = 1; bc <= barCodeCount; bc++) {
                    BarcodeInfo info = new BarcodeInfo();

                    info.Type = _GdImage.Barcode1DReaderGetBarcodeType(bc);
                    if (info.Type == Utility.GdImage.BarcodeType.None) continue;
                    // A barcode passes only when every flag of its type is inside barcodeType; Any
                    // and None skip this test.
                    if (barcodeType != Utility.GdImage.BarcodeType.None && barcodeType != Utility.GdImage.BarcodeType.Any && ((barcodeType & info.Type) != info.Type)) continue;
                    info.Value = _GdImage.Barcode1DReaderGetBarcodeValue(bc);
                    info.HasChecksum = _GdImage.Barcode1DReaderBarcodeHasChecksum(bc);

                    GetBarcodeLocation(bc, info);

                    results.Add(info);
                }
            }
            finally {    
                // Clearing in finally, including on the early return, means the next scan starts
                // with no leftover results.
                _GdImage.Barcode1DReaderClear();
            }

            return results.ToArray();
        }

        private void GetBarcodeLocation(int barcodeNo, BarcodeInfo info) {
            // Left and Right become the smallest and largest of the four corner X values.
            int minX = int.MaxValue;
            int minY = int.MaxValue;
            int maxX = 0;
            int maxY = 0;

            //The values are "outliers" on scans with outliers present. Probably should combine this with despeckling the image first, adaptive scan, and always check.
            int currX = _GdImage.Barcode1DReaderGetBarcodeX1(barcodeNo);
            if (currX < minX) minX = currX;
            if (maxX < currX) maxX = currX;

            currX = _GdImage.Barcode1DReaderGetBarcodeX2(barcodeNo);
            if (currX < minX) minX = currX;
            if (maxX < currX) maxX = currX;

            currX = _GdImage.Barcode1DReaderGetBarcodeX3(barcodeNo);
            if (currX < minX) minX = currX;
            if (maxX < currX) maxX = currX;

            currX = _GdImage.Barcode1DReaderGetBarcodeX4(barcodeNo);
            if (currX < minX) minX = currX;
            if (maxX < currX) maxX = currX;

            int currY = _GdImage.Barcode1DReaderGetBarcodeY1(barcodeNo);
            if (currY < minY) minY = currY;
            if (maxY > currY) maxY = currY;

            currY = _GdImage.Barcode1DReaderGetBarcodeY2(barcodeNo);
            if (currY < minY) minY = currY;
            if (maxY > currY) maxY = currY;

            currY = _GdImage.Barcode1DReaderGetBarcodeY3(barcodeNo);
            if (currY < minY) minY = currY;
            if (maxY > currY) maxY = currY;

            currY = _GdImage.Barcode1DReaderGetBarcodeY4(barcodeNo);
            if (currY < minY) minY = currY;
            if (maxY > currY) maxY = currY;

            info.Left = (short)minX;
            info.Right = (short)maxX;
            info.Top = (short)minY;
            info.Bottom = (short)maxY;
        }

        public BarcodeInfo ReadBarcode(string filePath, Utility.GdImage.BarcodeType barcodeType, decimal leftInches, decimal topInches, decimal horizontalToleranceInches, decimal verticalToleranceInches, Utility.GdImage.ScanMode scanMode) {
            int imageID = 0;
            try {
                //Create the image to be scanned.
                imageID = _GdImage.LoadImage(filePath);

                var info = ReadBarcode(imageID, barcodeType, leftInches, topInches, horizontalToleranceInches, verticalToleranceInches, scanMode);
                return info;
            }
            finally {
                if (imageID != 0) {
                    _GdImage.ReleaseImage(imageID);
                }
            }
        }

        public BarcodeInfo ReadBarcode(byte[] data, Utility.GdImage.BarcodeType barcodeType, decimal leftInches, decimal topInches, decimal horizontalToleranceInches, decimal verticalToleranceInches, Utility.GdImage.ScanMode scanMode) {
            int imageID = 0;
            try {
                //Create the image to be scanned.
                imageID = _GdImage.LoadImage(data);

                var info = ReadBarcode(imageID, barcodeType, leftInches, topInches, horizontalToleranceInches, verticalToleranceInches, scanMode);
                return info;
            }
            finally {
                if (imageID != 0) {
                    _GdImage.ReleaseImage(imageID);
                }
            }
        }

        /// <summary>
        /// The zone is applied only after decoding, and SelectForZone keeps any type that the
        /// decode already let through.
        /// </summary>
        public BarcodeInfo ReadBarcode(int imageID, Utility.GdImage.BarcodeType barcodeType, decimal leftInches, decimal topInches, decimal horizontalToleranceInches, decimal verticalToleranceInches, Utility.GdImage.ScanMode scanMode) {
            return SelectForZone(
                DecodePage(imageID, barcodeType, scanMode),
                leftInches,
                topInches,
                horizontalToleranceInches,
                verticalToleranceInches);
        }

        /// <summary>
        /// Decodes a rendered page once, for <see cref="SelectForZone"/> to be called against any
        /// number of zones afterwards, so the page decode is separate from the per-zone selection.
        /// A page with no decodable barcode returns a <see cref="PageDecode"/> whose
        /// <see cref="PageDecode.Barcodes"/> is empty, which <see cref="SelectForZone"/> treats
        /// as nothing found for every zone.
        /// </summary>
        public PageDecode DecodePage(byte[] data, Utility.GdImage.BarcodeType barcodeType, Utility.GdImage.ScanMode scanMode) {
            int imageID = 0;
            try {
                //Create the image to be scanned.
                imageID = _GdImage.LoadImage(data);

                return DecodePage(imageID, barcodeType, scanMode);
            }
            finally {
                if (imageID != 0) {
                    _GdImage.ReleaseImage(imageID);
                }
            }
        }
        public PageDecode DecodePage(int imageID, Utility.GdImage.BarcodeType barcodeType, Utility.GdImage.ScanMode scanMode) {
            // The resolution is stored with the barcodes so that every later SelectForZone uses
            // the same pixel scale.
            float horizontalResolution = _GdImage.GetHorizontalResolution(imageID);
            float verticalResolution = _GdImage.GetVerticalResolution(imageID);

            //Zone positions and zone tolerances are expressed in inches, but the decoded barcodes are
            //given in pixels - HowClose() below converts between the two with the image's reported
            //resolution. If that resolution comes back as zero (no DPI metadata in the rendered image),
            //the conversion collapses to zero and no zoned lookup can ever succeed - surface it as a
            //warning rather than failing silently with "no barcodes found" in every zone.
            if (horizontalResolution <= 0 || verticalResolution <= 0) {
                // This is only a warning; the decode still runs and is returned.
                LogHelper.Log(
                    string.Format(
                        "Zonal barcode: image reports resolution {0}x{1} DPI, so inch-based zone positions and tolerances cannot be converted to pixels and this zone will not match. "
                        + "Check the DPI metadata written for this format.",
                        horizontalResolution, verticalResolution),
                    System.Diagnostics.TraceEventType.Warning,
                    "Barcode");
            }

            // No zone is applied at decode time, so every barcode found is kept for SelectForZone.
            return new PageDecode(ReadBarcodes(imageID, barcodeType, scanMode, null, null), horizontalResolution, verticalResolution);
        }

        /// <summary>
        /// Result of <see cref="DecodePage"/> - the barcodes found on a scanned page plus the resolution
        /// they were decoded at, so zones can be selected against the same decode more than once.
        /// </summary>
        public sealed class PageDecode {
            internal PageDecode(BarcodeInfo[] barcodes, float horizontalResolution, float verticalResolution) {
                Barcodes = barcodes;
                HorizontalResolution = horizontalResolution;
                VerticalResolution = verticalResolution;
            }
            public BarcodeInfo[] Barcodes { get; private set; }
            public float HorizontalResolution { get; private set; }
            public float VerticalResolution { get; private set; }
        }

        /// <summary>
        /// Picks the barcode closest to the given zone position from a page already decoded by
        /// <see cref="DecodePage"/>. <paramref name="requiredType"/> of <see cref="Utility.GdImage.BarcodeType.Any"/>
        /// (or <see cref="Utility.GdImage.BarcodeType.None"/>) accepts any decoded type; passing a concrete
        /// type restricts the search to barcodes whose type is contained in it.
        /// </summary>
        public BarcodeInfo SelectForZone(PageDecode decode, decimal leftInches, decimal topInches, decimal horizontalToleranceInches, decimal verticalToleranceInches, Utility.GdImage.BarcodeType requiredType = Utility.GdImage.BarcodeType.Any) {
            // Null is returned for a null decode, null or empty barcodes, no type match, or
            // nothing within tolerance.
            BarcodeInfo firstBarcodeInfo = null;
            int closest = int.MaxValue;

            if (decode == null)
                return firstBarcodeInfo;

            float horizontalResolution = decode.HorizontalResolution;
            float verticalResolution = decode.VerticalResolution;

            var barcodes = decode.Barcodes;
            if (barcodes == null)
                return firstBarcodeInfo;

            if (barcodes.Length == 0)
                return firstBarcodeInfo;

            bool checkType = requiredType != Utility.GdImage.BarcodeType.Any && requiredType != Utility.GdImage.BarcodeType.None;
            if (checkType) {
                var typeMatches = new List<BarcodeInfo>(barcodes.Length);
                foreach (var bi in barcodes) {
                    // A barcode passes when all of its type flags are contained in requiredType.
                    if ((requiredType & bi.Type) == bi.Type)
                        typeMatches.Add(bi);
                }

                if (typeMatches.Count == 0)
                    return firstBarcodeInfo;

                barcodes = typeMatches.ToArray();
            }

            // The strict < keeps the earliest of equally close barcodes. A barcode outside
            // tolerance scores int.MaxValue, so it can never replace the initial closest.
            foreach (var bi in barcodes) {
                if (!bi.IsUnlocalized) {
                    int diff = HowClose(bi, leftInches, topInches, horizontalToleranceInches, verticalToleranceInches, horizontalResolution, verticalResolution);
                    if (diff < closest) {
                        firstBarcodeInfo = bi;
                        closest = diff;
                    }
                }
            }

            //In the case where we found only 1 barcode, no row and column specified, return it
            if (firstBarcodeInfo == null && barcodes.Length == 1 && barcodes[0].IsUnlocalized) {
                // An unlocalized barcode is returned only when it is the sole candidate left after
                // type filtering.
                firstBarcodeInfo = barcodes[0];
            }

            return firstBarcodeInfo;
        }

        /// <summary>
        /// Returns the pixel distance from the zone's top-left to the barcode's Left/Top, or
        /// int.MaxValue when it falls outside a tolerance.
        /// </summary>
        private int HowClose(BarcodeInfo info, decimal leftInches, decimal topInches, decimal horizontalToleranceInches, decimal verticalToleranceInches, float horizontalResolution, float verticalResolution) {
            // Inches become pixels, truncated toward zero. For example, 1.5 in at 300 DPI gives
            // 450.
            int x = (int)(((float)leftInches) * horizontalResolution);
            int y = (int)(((float)topInches) * verticalResolution);

            int convertedX = Math.Abs(x - info.Left);
            int convertedY = Math.Abs(y - info.Top);

            // A tolerance of zero or less removes the limit on that axis.
            bool isVerticalToleranceZero = verticalToleranceInches <= 0;
            bool isHorizontalToleranceZero = horizontalToleranceInches <= 0;

            if (isVerticalToleranceZero == false) {
                var verticalCalc = (int)(verticalResolution * ((float)verticalToleranceInches));

                if (convertedY > verticalCalc) {
                    return int.MaxValue;
                }
            }

            if (isHorizontalToleranceZero == false) {
                // For example, 0.1 in at 300 DPI allows up to 30 px.
                var horizontalCalc = (int)(horizontalResolution * ((float)horizontalToleranceInches));

                if (convertedX > horizontalCalc) {
                    return int.MaxValue;
                }
            }

            // For example, zone (450, 600) and barcode (470, 590) give sqrt(20² + 10²) = 22.36,
            // truncated to 22.
            return (int)Math.Sqrt((convertedX * convertedX) + (convertedY * convertedY));
        }
    }
}
