/*
 * Renders one page of a PDF with GdPicture into an in-memory image file, either a CCITT Group 4
 * TIFF or, on the color path, a JPEG when the page fails the bitonal test. The constructor loads
 * the PDF and checks the page number, and GetPage then picks the 1-bit or color routine from the
 * bit depth given at construction. Both routines share the document and imaging objects held in
 * fields, select the page again on each render, and release the rendered image in a finally block.
 * A path without a .pdf extension loads nothing, and GetPage returns null for it.
 */
using System;
using System.IO;
using GdPicture14;

namespace Dravobex.ContentCentral.CCImageSplitter
{
    public class ImageSplitter : IDisposable
    {
        /// <summary>
        /// bw always takes the 1-bit TIFF route; color decides per page between TIFF and JPEG.
        /// </summary>
        public enum BitDepth
        {
            bw,
            color
        };

        /// <summary>
        /// GdPdf holds the loaded document and GdImg works on images rendered from it by integer
        /// id; both live until Dispose.
        /// </summary>
        private GdPictureImaging GdImg = new GdPictureImaging();
        private GdPicturePDF GdPdf = new GdPicturePDF();
        private string _filePath = "";
        /// <summary>
        /// Both stay -1 until set; for a non-PDF _pageCount stays -1, so CurrentPageIsLastPage is
        /// false unless the page number is also -1.
        /// </summary>
        private int _pageNumber = -1;
        private int _pageCount = -1;
        private bool _isPDF = false;
        private ImageSplitter.BitDepth _bitDepth;
        private int _oneBitPDFSplitThreshold = 75;
        public int OneBitPDFSplitThreshold {
            get { return _oneBitPDFSplitThreshold; }
            set {
                // Out-of-range values fall back to 75 instead of clamping: 800 becomes 75, while
                // 765 is kept.
                if ( value < 0 || value > 765 ) { _oneBitPDFSplitThreshold = 75; return; }
                _oneBitPDFSplitThreshold = value;
            }
        }

        private float _ccittGroup4PdfSplitDpi = 300f;
        public float CcittGroup4PdfSplitDpi
        {
            get { return _ccittGroup4PdfSplitDpi; }
            set { 
                // Unlike the threshold, the DPI clamps: 150 becomes 200 and 700 becomes 600.
                if ( value < 200 ) { _ccittGroup4PdfSplitDpi = 200; return; }
                if ( value > 600 ) { _ccittGroup4PdfSplitDpi = 600; return; }
                _ccittGroup4PdfSplitDpi = value; 
            }
        }

        private bool _advancedImagePreparationEnabled;

        public ImageSplitter(string filePath, int pageNumber, ImageSplitter.BitDepth bitDepth, int oneBitPDFSplitThreshold, float ccittGroup4PdfSplitDpi, bool advancedImagePreparationEnabled)
        {
            this._filePath = filePath;
            this._pageNumber = pageNumber;
            this._bitDepth = bitDepth;
            // Assigned through the properties so that the range rules apply to constructor
            // arguments too.
            this.OneBitPDFSplitThreshold = oneBitPDFSplitThreshold;
            this.CcittGroup4PdfSplitDpi = ccittGroup4PdfSplitDpi;
            this._advancedImagePreparationEnabled = advancedImagePreparationEnabled;
            // The license is registered before any GdPicture load or render call below.
            LicenseManager licManager = new LicenseManager();
            licManager.RegisterKEY("YOUR-GDPICTURE-LICENSE-KEY");
            // The extension test ignores case, so "scan.PDF" also counts as a PDF.
            if (Path.GetExtension(filePath).ToLower() == ".pdf")
            {
                this._isPDF = true;
                try
                {
                    GdPictureStatus status = GdPdf.LoadFromFile(_filePath, false);
                    if (status != GdPictureStatus.OK)
                    {
                        throw new Exception(String.Format("Could not load PDF: {0}.", status.ToString()));
                    }
                }
                catch
                {
                    throw;
                }
                _pageCount = GdPdf.GetPageCount();
                // Only the upper bound is checked, so a page equal to the count is accepted.
                if (_pageNumber > _pageCount)
                {
                    throw new Exception("The PDF does not have the page number specified.");
                }
            }
        }

        public byte[] GetPage()
        {
            if (_isPDF)
            {
                return GetPDFPage();
            }
            else
            {
                return null;
            }
        }


        protected byte[] GetPDFPage()
        {
            switch (_bitDepth)
            {
                case BitDepth.bw:
                    return GetPDFPage1Bit();
                case BitDepth.color:
                    return GetPDFPageColor();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Renders at CcittGroup4PdfSplitDpi and reduces the page to 1 bit per pixel, either by
        /// plain conversion or, with advanced preparation, by Burkes dithering, then encodes it as
        /// CCITT Group 4 TIFF; any failed step throws.
        /// </summary>
        protected byte[] GetPDFPage1Bit()
        {
            byte[] bytes = null;
            int byteCount = 0;
            int imgId = 0;
            GdPdf.SelectPage(_pageNumber);
            try
            {
                // A returned id of 0 means the render failed and nothing has to be released.
                imgId = GdPdf.RenderPageToGdPictureImage(CcittGroup4PdfSplitDpi, true, 0);
                if (imgId == 0)
                {
                    throw new Exception(String.Format("Could not split PDF {0}.", _filePath));
                }
                else
                {
                    if (!_advancedImagePreparationEnabled)
                    {
                        if (GdImg.ConvertTo1Bpp(imgId) != GdPictureStatus.OK)
                        {
                            throw new Exception(String.Format("Could not split PDF {0}.", _filePath));
                        }
                    }
                    else
                    {
                        if (GdImg.FxBlackNWhite(imgId, BitonalReduction.Burkes) != GdPictureStatus.OK)
                        {
                            throw new Exception(String.Format("Could not split PDF {0}.", _filePath));
                        }
                    }
                    // CCITT Group 4 encodes bilevel images only, so the 1-bit reduction above must
                    // come first.
                    if (GdImg.SaveAsByteArray(imgId, ref bytes, ref byteCount, DocumentFormat.DocumentFormatTIFF, (int)TiffCompression.TiffCompressionCCITT4) != GdPictureStatus.OK)
                    {
                        throw new Exception(String.Format("Could not split PDF {0}.", _filePath));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (imgId != 0) { GdImg.ReleaseGdPictureImage(imgId); }
                // Forces a full collection and waits for pending finalizers before returning.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return bytes;
        }

        /// <summary>
        /// Repeats render-and-save until the bytes are non-empty: each pass renders at 300 DPI and
        /// tests the page; bitonal pages become a 1-bit CCITT Group 4 TIFF, others are rendered
        /// again at 200 DPI and saved as JPEG quality 95.
        /// </summary>
        protected byte[] GetPDFPageColor()
        {
            byte[] bytes = null;
            int loops = 0;
            int loopMax = 10; int bytesLength = 0;
            do
            {
                // Counts passes, including ones that failed or produced no bytes.
                loops++;
                int byteCount = 0;
                int imgId = 0;
                GdPdf.SelectPage(_pageNumber);
                try
                {
                    imgId = GdPdf.RenderPageToGdPictureImage(300f, true, 0);
                    if ( !Dravobex.ContentCentral.Imaging.PdfCaptureColorPolicy.CanStoreAsBitonal(GdImg, imgId, OneBitPDFSplitThreshold) )
                    {
                        // The 300 DPI image is released before its id is overwritten by the 200
                        // DPI render; the finally then releases the second one.
                        GdImg.ReleaseGdPictureImage(imgId);
                        GdPdf.SelectPage(_pageNumber);
                        imgId = GdPdf.RenderPageToGdPictureImage(200f, true, 0);
                        GdImg.SaveAsByteArray(imgId, ref bytes, ref byteCount, DocumentFormat.DocumentFormatJPEG, 95);
                    }
                    else
                    {
                        GdImg.ConvertTo1Bpp(imgId);
                        GdImg.SaveAsByteArray(imgId, ref bytes, ref byteCount, DocumentFormat.DocumentFormatTIFF, (int)TiffCompression.TiffCompressionCCITT4);
                    }
                    if (bytes != null && bytes.Length > 0)
                    {
                        bytesLength = bytes.Length;
                    }
                }
                catch
                {
                    // Skips to the while test; bytesLength is still 0, so another pass starts
                    // after finally runs.
                    continue;
                }
                finally
                {
                    if (imgId != 0) { GdImg.ReleaseGdPictureImage(imgId); }
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // Checked in finally on every pass, so when loops reaches 11 the method throws
                    // and reports 10 attempts.
                    if (loops > loopMax)
                    {
                        throw new Exception(String.Format("Could not split image after {0} attempts", (loops - 1).ToString()));
                    }
                }
            } while (bytesLength <= 0);
            return bytes;
        }


        /// <summary>
        /// True only when a PDF was loaded and the requested page equals its page count, e.g. page
        /// 5 of 5.
        /// </summary>
        public bool CurrentPageIsLastPage
        {
            get
            {
                return _pageNumber == _pageCount;
            }
        }

        /// <summary>
        /// Closes the document only when one was loaded, then disposes the imaging object.
        /// </summary>
        public void Dispose()
        {
            if (_isPDF)
            {
                GdPdf.CloseDocument();
            }
            GdImg.Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
