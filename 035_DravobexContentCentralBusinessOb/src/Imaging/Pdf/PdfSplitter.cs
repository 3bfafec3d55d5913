/*
 * Renders the pages of a PDF loaded with GdPicture into per-page images and hands each one to a
 * caller-supplied HandlePageDelegate. The black-and-white path produces CCITT Group 4 TIFF after
 * bitonal conversion; the colour paths produce TIFF when a page can be stored bitonally and JPEG
 * or PNG otherwise. The constructor loads the file, and each split method closes the document when
 * it finishes. Rendering goes through a helper that retries a failed GdPicture render with
 * Aspose.Pdf, and SendToUnprocessed copies failing files aside. A separate static method reads
 * digital text positions with Aspose and returns them as per-page XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GdPicture14;
using System.ComponentModel;
using System.Threading;
using System.Xml.Linq;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;

namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf
    {
    /// <summary>
    /// Class especially designed for fast BW PDF handling.
    /// It uses GdPicture, which is faster than .NET GDI, and 
    /// it can directly output TIFF G4 without having to use a 
    /// slow conversion process. 
    /// </summary>
    public class PdfSplitter : IDisposable
        {
        #region Constructor
        /// <summary>
        /// Null optional arguments keep the field defaults (threshold 75, 300 DPI). The PDF is
        /// loaded immediately, and a failed load throws with the GdPicture status, so a constructed
        /// instance has a document loaded.
        /// </summary>
        public PdfSplitter( string filePath, int? oneBitPDFSplittingThreshold = null,
            float? pdfSplitDPI = null, string optionalUnprocessedFolderBase = null )
            {
            _filePath = filePath;
            if ( oneBitPDFSplittingThreshold != null ) _oneBitPDFSplittingThreshold = ( int )oneBitPDFSplittingThreshold;
            if ( pdfSplitDPI != null ) _pdfSplitDPI = ( float )pdfSplitDPI;
            _unprocessedFolderBase = optionalUnprocessedFolderBase;

            _gdImg = new GdPictureImaging();
            _gdPdf = new GdPicturePDF();

            GdPicture14.LicenseManager lm = new GdPicture14.LicenseManager();
            lm.RegisterKEY( "YOUR-GDPICTURE-LICENSE-KEY" );

            GdPictureStatus status = _gdPdf.LoadFromFile( _filePath );
            if ( status != GdPictureStatus.OK )
                {
                throw new Exception( string.Format( "Could not load PDF: {0}.", status.ToString() ) );
                }
            }
        #endregion

        #region Private fields
        private string _filePath = "";
        /// <summary>
        /// The waiting caller applies this limit to the time since the most recent page start, not
        /// to the whole document.
        /// </summary>
        private int _timeoutInSeconds = 30;
            /// <summary>
            /// The waiting caller writes this, the worker rewrites it at each page, and the
            /// caller's polling loop reads it, so each new page extends the deadline.
            /// </summary>
            private DateTime _pageStartTime = DateTime.Now;
        /// <summary>
        /// This threshold is passed to PdfCaptureColorPolicy.CanStoreAsBitonal in the colour split.
        /// </summary>
        private int _oneBitPDFSplittingThreshold = 75;
        /// <summary>
        /// Render resolution for the multi-page black-and-white split only; the other paths use
        /// fixed resolutions.
        /// </summary>
        private float _pdfSplitDPI = 300;
        private GdPictureImaging _gdImg;
        private GdPicturePDF _gdPdf;
        /// <summary>
        /// When this is null or empty, SendToUnprocessed copies nothing and returns an empty path.
        /// </summary>
        private string _unprocessedFolderBase;
        #endregion

        #region IDisposable
        private bool _disposed;

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers. 
        /// </summary>
        public void Dispose()
            {
            Dispose( true );
            GC.SuppressFinalize( this );
            }

        /// <summary>
        /// Protected implementation of Dispose pattern. 
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose( bool disposing )
            {
            // The cleanup hooks run at most once; managed cleanup runs only when called from
            // Dispose, not from the finalizer.
            if ( _disposed )
                {
                return;
                }

            if ( disposing )
                {
                DisposeManagedResources();
                }

            DisposeUnmanagedResources();

            _disposed = true;
            }

        protected virtual void DisposeManagedResources()
            {
            }

        protected virtual void DisposeUnmanagedResources()
            {
            }

        /// <summary>
        /// This destructor will run only if the Dispose method does not get called. It gives 
        /// your base class the opportunity to finalize. Do not provide destructors in types 
        /// derived from this class.
        /// </summary>
        ~PdfSplitter()
            {
            // Do not re-create Dispose clean-up code here. Calling Dispose(false) is optimal
            // in terms of readability and maintainability
            Dispose( false );
            }
        #endregion

        #region Input/Output methods
        /// <summary>
        /// Single page PDF
        /// </summary>
        /// <returns></returns>
        public byte[] SplitToBlackWhiteTiff( int page )
        {
            // Renders the zero-based page at 300 DPI, converts it to bitonal and returns it as a
            // Group 4 TIFF byte array; page + 1 is selected because GdPicture numbers pages from
            // one.
            LogHelper.Log( "PDFSplitter.SplitToBlackWhiteTiff - Single page = " + page.ToString(),
                System.Diagnostics.TraceEventType.Verbose, "Capture Service" );
            try
            {
                byte[] imgBytes = null;
                int imgBytesLength = 0;
                int imageId = 0;

                #region Setup Document
                _gdPdf.SelectPage( page + 1 );
                try
                {
                    imageId = GdPdf_RenderPageToGdPictureImageWithFallback( _gdPdf, _gdImg, _filePath, page, 300 );
                    GdImage.ConvertImageToBitonalForOcr( _gdImg, imageId );
                    _gdImg.SaveAsByteArray( imageId, ref imgBytes,
                        ref imgBytesLength, DocumentFormat.DocumentFormatTIFF, 4 ); //TIFF-CCITT Group 4
                    LogHelper.Log( "PDFSplitter.SplitToBlackWhiteTiff - Single page complete", System.Diagnostics.TraceEventType.Verbose, "Capture Service" );
                    return imgBytes;
                }
                finally
                {
                    // Releasing the image and forcing a collection run even when rendering or
                    // saving throws; a zero id means nothing was rendered.
                    if ( imageId != 0 ) _gdImg.ReleaseGdPictureImage( imageId );
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                #endregion
            }
            finally
            {
                // The document is closed whether or not the page was produced.
                _gdPdf.CloseDocument();
            }
        }

        /// <summary>
        /// Runs the multi-page split on a BackgroundWorker and blocks, polling every 250 ms, until
        /// the worker finishes or _pageStartTime is more than _timeoutInSeconds old. Because the
        /// worker resets _pageStartTime at each page, a long document times out only when a single
        /// page takes over 30 seconds. On timeout an exception is thrown while the worker may still
        /// be running.
        /// </summary>
        public void SplitToBlackWhiteTiff( HandlePageDelegate handlePage )
        {
            System.ComponentModel.BackgroundWorker bgw = new System.ComponentModel.BackgroundWorker();
            bgw.DoWork += new DoWorkEventHandler( SplitToBlackWhiteTiff_DoWork );
            bgw.RunWorkerCompleted +=
                new System.ComponentModel.RunWorkerCompletedEventHandler( SplitToBlackWhiteTiff_RunWorkerCompleted );
            bgw.RunWorkerAsync( handlePage );
            _pageStartTime = DateTime.Now;
            while ( bgw.IsBusy && DateTime.Now < _pageStartTime.AddSeconds( _timeoutInSeconds ) )
                System.Threading.Thread.Sleep( 250 );
            if ( bgw.IsBusy )
                throw new Exception( string.Format( "Image-splitting process took longer than {0} seconds on {1}",
                    _timeoutInSeconds.ToString(), _filePath ) );
        }

        /// <summary>
        /// Each page is rendered at _pdfSplitDPI, converted to bitonal, saved as Group 4 TIFF and
        /// passed to the delegate with isTiff true. A failing step copies the file to the
        /// unprocessed folder and throws, which ends the loop; the exception is captured by the
        /// BackgroundWorker rather than raised on the waiting thread.
        /// </summary>
        private void SplitToBlackWhiteTiff_DoWork( object sender, DoWorkEventArgs e )
        {
            HandlePageDelegate hpd = e.Argument as HandlePageDelegate;
            try
            {
                int pageCount = _gdPdf.GetPageCount();
                LogHelper.Log( "PDFSplitter.SplitToBlackWhiteTiff - Multi page, count = " + pageCount.ToString(),
                    System.Diagnostics.TraceEventType.Verbose, "Capture Service" );

                int imageId = 0;
                for ( int i = 0; i < pageCount; i++ )
                    {
                    _gdPdf.SelectPage( i + 1 );
                    // Resetting the start time here gives the caller's timeout window a fresh
                    // start for each page.
                    _pageStartTime = DateTime.Now;
                    byte[] imgBytes = null;
                    int imgBytesLength = 0;
                    try
                        {
                        imageId =GdPdf_RenderPageToGdPictureImageWithFallback( _gdPdf, _gdImg, _filePath, i, _pdfSplitDPI );
                        if ( imageId == 0 )
                            {
                            string unprocessedFile = SendToUnprocessed( _filePath,
                                "PDFSplitter.SplitToBlackWhiteTiff - PdfReaderRenderPageToGdPictureImage returned 0: " +
                                _gdImg.GetStat().ToString() );
                            throw new Exception(
                                string.Format( "Could not split PDF {0}.", unprocessedFile ) );
                            }
                        // I have seen some BW PDFs that get screwed up during .RenderToBitmap().
                        // That's why after splitting the first page, we immediately convert it to
                        // whatever final bitdepth is desired. This effectively fixes the problem.
                        GdImage.Status  i2b = GdImage.ConvertImageToBitonalForOcr( _gdImg, imageId );
                        if ( i2b != GdImage.Status.OK )
                            {
                            string unprocessedFile = SendToUnprocessed( _filePath,
                                "PDFSplitter.SplitToBlackWhiteTiff - ConvertToBitonal error: " + i2b.ToString() );
                            throw new Exception(
                                string.Format( "Could not split PDF {0}.", unprocessedFile ) );

                            }
                        GdPictureStatus errorCode = _gdImg.SaveAsByteArray( imageId, ref imgBytes,
                            ref imgBytesLength, DocumentFormat.DocumentFormatTIFF, 4 ); //TIFF-CCITT Group 4
                        if ( errorCode != GdPictureStatus.OK )
                            {
                            string unprocessedFile = SendToUnprocessed( _filePath,
                                "PDFSplitter.SplitToBlackWhiteTiff - SaveAsByteArray error: " + errorCode.ToString() );
                            throw new Exception(
                                string.Format( "Could not split PDF {0}.", unprocessedFile ) );
                            }

                        // The delegate runs synchronously on the worker thread, so its run time
                        // counts toward the page timeout.
                        hpd(imgBytes, i, true);
                        }
                    finally
                        {
                        if ( imageId != 0 )
                            _gdImg.ReleaseGdPictureImage( imageId );
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        }
                    }
                }
            finally
                {
                // Closing runs after the last page or after a failure, so the document is closed
                // either way.
                _gdPdf.CloseDocument();
                }
            LogHelper.Log( "PDFSplitter.SplitToBlackWhiteTiff - Multi page complete",
                System.Diagnostics.TraceEventType.Verbose, "Capture Service" );
        }
        #endregion

        private static int GdPdf_RenderPageToGdPictureImageWithFallback(GdPicturePDF gdPdf, GdPictureImaging gdImg, string filePath, int pageIndex, float dpi)
            {
            // Aspose is used only when GdPicture returned no image while the imaging object's last
            // status is still OK; if that status reports an error, the zero id is returned and
            // callers treat it as a failure.
            int gdImage = gdPdf.RenderPageToGdPictureImage(dpi, true);
            if (gdImage == 0 && gdImg.GetStat() == GdPictureStatus.OK)
                {
                LogHelper.Log("GdPicture failed to render PDF image for page " + (pageIndex + 1).ToString() + ".  Retrying with Aspose.Pdf",
                    System.Diagnostics.TraceEventType.Verbose, "Capture Service");
                gdImage = FallbackRenderPageToGdPictureUsingAspose(gdImg, filePath, pageIndex, dpi);
                }
            return gdImage;
            }
        private static int FallbackRenderPageToGdPictureUsingAspose(GdPictureImaging gdImg, string filePath, int pageIndex, float dpi)
            {
            // Opens the file a second time with Aspose after applying the license, renders the one
            // page to PNG at the given DPI, and loads that stream as a new GdPicture image whose
            // id is returned.
            using (System.IO.Stream fileStream = FileConversion.FileConverter.Licensing.GetLicenseStream(null))
                {
                Aspose.Pdf.License lic = new Aspose.Pdf.License();
                lic.SetLicense(fileStream);
                using (Aspose.Pdf.Document doc = new Aspose.Pdf.Document(filePath))
                    {
                    // Aspose pages are numbered from one, so the zero-based index is shifted.
                    Aspose.Pdf.Page page = doc.Pages[pageIndex + 1];
                    using (System.IO.MemoryStream ms = ConvertPageToPNGMemoryStreamUsingAspose(page, dpi))
                        {
                        return gdImg.CreateGdPictureImageFromStream(ms);
                        }
                    }
                }
            }
        private static System.IO.MemoryStream ConvertPageToPNGMemoryStreamUsingAspose(Aspose.Pdf.Page page, float dpi)
            {
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            // The DPI is rounded to an integer for Aspose's Resolution, and the stream is rewound
            // so that the reader starts at the PNG header.
            Aspose.Pdf.Devices.PngDevice device = new Aspose.Pdf.Devices.PngDevice(new Aspose.Pdf.Devices.Resolution(System.Convert.ToInt32(dpi)));
            device.Process(page, memoryStream);
            memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            return memoryStream;
            }

        private void SplitToBlackWhiteTiff_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
            (sender as BackgroundWorker).Dispose();
            }
        private string SendToUnprocessed( string filePath, string errorMessage )
            {
            // Copies the source PDF into the unprocessed folder under a path built by
            // FilePath.ConstructFilePath, notifies UnprocessedFileMessenger, logs the error and
            // returns the copy's path. Any failure in these steps is swallowed and yields an empty
            // string, so callers still throw their split error, with an empty name.
            if ( string.IsNullOrEmpty( _unprocessedFolderBase ) )
                return "";
            try
                {
                string unprocessedFile = System.IO.Path.Combine(
                    _unprocessedFolderBase, System.IO.Path.GetFileName( filePath ) );
                unprocessedFile = FilePath.ConstructFilePath( unprocessedFile, true );
                System.IO.File.Copy( filePath, unprocessedFile, true );
                UnprocessedFileMessenger.SendMessage( UnprocessedType.InvalidFileType,
                    unprocessedFile, errorMessage );
                LogHelper.Log( errorMessage + " " + unprocessedFile, System.Diagnostics.TraceEventType.Error, "Imaging" );

                return unprocessedFile;
                }
            catch
                {
                return "";
                }
            }

        public void SplitToColorJpeg( HandlePageDelegate handlePage )
        {
            // Uses the same background-worker wait and per-page timeout as the black-and-white
            // split, running SplitToColor with JPEG as the colour format.
            System.ComponentModel.BackgroundWorker bgw = new System.ComponentModel.BackgroundWorker();
            bgw.DoWork += new DoWorkEventHandler( SplitToColorJpeg_DoWork );
            bgw.RunWorkerCompleted +=
                new System.ComponentModel.RunWorkerCompletedEventHandler( SplitToColorJpeg_RunWorkerCompleted );
            bgw.RunWorkerAsync( handlePage );
            _pageStartTime = DateTime.Now;
            while ( bgw.IsBusy && DateTime.Now < _pageStartTime.AddSeconds( _timeoutInSeconds ) )
                System.Threading.Thread.Sleep( 250 );
            if ( bgw.IsBusy )
                throw new Exception( string.Format( "Image-splitting process took longer than {0} seconds on {1}",
                    _timeoutInSeconds.ToString(), _filePath ) );
        }

        private void SplitToColorJpeg_DoWork( object sender, DoWorkEventArgs e )
        {
            HandlePageDelegate hpd = e.Argument as HandlePageDelegate;
            SplitToColor("PDFSplitter.SplitToColorJpeg", hpd, DocumentFormat.DocumentFormatJPEG);
        }
        private void SplitToColor(string callerNameForLogging,HandlePageDelegate hpd, DocumentFormat colorFormat, bool forceColorFormat = false)
            {
            // Each page is rendered at 300 DPI, and PdfCaptureColorPolicy decides whether it can
            // be stored bitonally. If so, it becomes a Group 4 TIFF; otherwise it is re-rendered
            // at 200 DPI and saved in colorFormat. forceColorFormat skips the bitonal check. The
            // delegate's isTiff flag reports which route was taken, and failures are caught and
            // retried page by page.
            try
                {
                int pageCount = _gdPdf.GetPageCount();
                LogHelper.Log(callerNameForLogging + ", count = " + pageCount.ToString(),
                    System.Diagnostics.TraceEventType.Verbose, "Capture Service");
                int imageId = 0;
                // Counts attempts for the current page and is reset to 1 after a page is
                // delivered.
                int splitAttemptCount = 1;

                for (int i = 0; i < pageCount; i++)
                    {
                    _gdPdf.SelectPage(i + 1);
                    _pageStartTime = DateTime.Now;
                    byte[] imgBytes = null;
                    int imgBytesLength = 0;
                    try
                        {
                        imageId = GdPdf_RenderPageToGdPictureImageWithFallback(_gdPdf, _gdImg, _filePath, i, 300);
                        if (imageId == 0)
                            {
                            string unprocessedFile = SendToUnprocessed(_filePath,
                                "PDFSplitter.SplitToColor - PdfReaderRenderPageToGdPictureImage returned 0: " +
                                _gdImg.GetStat().ToString());
                            throw new Exception(
                                string.Format("Could not split PDF {0}.", unprocessedFile));
                            }

                        bool convertedTo1Bpp = !forceColorFormat && Dravobex.ContentCentral.Imaging.PdfCaptureColorPolicy.CanStoreAsBitonal(_gdImg, imageId, _oneBitPDFSplittingThreshold);
                        if (!convertedTo1Bpp)
                            {
                            // The 300 DPI render is discarded, and the page is selected and
                            // rendered again at 200 DPI for colour output.
                            _gdImg.ReleaseGdPictureImage(imageId);
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            _gdPdf.SelectPage(i + 1);
                            imageId = GdPdf_RenderPageToGdPictureImageWithFallback(_gdPdf, _gdImg, _filePath, i, 200);
                            // Only JPEG and PNG are handled; any other format leaves imgBytes
                            // null, which the check below turns into an error.
                            switch (colorFormat)
                                {
                                case DocumentFormat.DocumentFormatJPEG:
                                    _gdImg.SaveAsByteArray(imageId, ref imgBytes,
                                        ref imgBytesLength, DocumentFormat.DocumentFormatJPEG, 95);
                                    break;
                                case DocumentFormat.DocumentFormatPNG:
                                    _gdImg.SaveAsByteArray(imageId, ref imgBytes,
                                        ref imgBytesLength, DocumentFormat.DocumentFormatPNG, 9);
                                    break;
                                }
                            }
                        else
                            {
                            // The results of ConvertTo1Bpp and SaveAsByteArray are not checked
                            // here; an empty result is caught by the byte-array check below.
                            _gdImg.ConvertTo1Bpp(imageId);
                            _gdImg.SaveAsByteArray(imageId, ref imgBytes,
                                ref imgBytesLength, DocumentFormat.DocumentFormatTIFF, 4); //TIFF-CCITT Group 4
                            }

                        if (imgBytes != null && imgBytes.Length > 0)
                            {
                            hpd.Invoke(imgBytes, i, convertedTo1Bpp);
                            splitAttemptCount = 1;
                            }
                        else
                            {
                            throw new Exception(
                                "imgBytes null or 0 after calling ConvertTo1Bpp() or RenderPageToGdPictureImage()");
                            }
                        }
                    catch (Exception ex)
                        {
                        // Only a page's first failure is logged with its exception; later attempts
                        // log only their number in the finally block.
                        if (splitAttemptCount == 1)
                            {
                            string loggingMessage = string.Format("Capture Service: Split from PDF failed: Page {0}; File: {1}; Exception: {2}",
                                (i + 1).ToString("N0"),
                                _filePath,
                                ex.ToString());
                            LogHelper.Log(loggingMessage,
                                System.Diagnostics.TraceEventType.Error, "Imaging");
                            }


                        splitAttemptCount = splitAttemptCount + 1;
                        // Stepping i back makes the loop's increment revisit the same page.
                        i = i - 1;
                        }
                    finally
                        {
                        if (imageId != 0) _gdImg.ReleaseGdPictureImage(imageId);
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        // After ten failed attempts the page is skipped without calling the
                        // delegate. Trace: failures on attempts 1 to 10 raise the counter to 11, i
                        // goes from p - 1 back to p, and the loop then increments to p + 1.
                        if (splitAttemptCount == 11)
                            {
                            splitAttemptCount = 1;
                            i = i + 1;
                            }
                        else if (splitAttemptCount > 1)
                            {
                            LogHelper.Log("Capture Service: PDF Split Attempt " + splitAttemptCount.ToString(), System.Diagnostics.TraceEventType.Error, "Imaging");
                            }
                        }
                    }

                }
            finally
                {
                _gdPdf.CloseDocument();
                }
            LogHelper.Log(callerNameForLogging + " complete", System.Diagnostics.TraceEventType.Verbose, "Capture Service");
            }

        public void SplitToColorPng(HandlePageDelegate handlePage, bool forcePng)
        {
            // Runs the colour split synchronously on the caller's thread, with no worker or
            // timeout; forcePng makes every page a PNG.
            SplitToColor("PDFSplitter.SplitToColorPng", handlePage, DocumentFormat.DocumentFormatPNG, forcePng);
        }

        private void SplitToColorJpeg_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            (sender as BackgroundWorker).Dispose();
        }

        /// <summary>
        /// Returns one null string for each page in the PDF without digital text, and one non-null
        /// string for each page in the PDF containing digital content
        /// </summary>
        /// <param name="pdfPath"></param>
        /// <param name="targetDpi"></param>
        /// <returns></returns>
        public static string[] GetItemOcrXmlsByPageFromPdfDigitalContent( string pdfPath, int targetDpi )
            {
            // For each page, collects character positions from Aspose text fragments into a
            // letters XML string, or null when the page has no text segments. Points (72 per inch)
            // are scaled to pixels at targetDpi, and y is measured from the page top to the
            // character top. Example at 300 DPI: x 72 pt becomes xPos 300; on a 792 pt page, a 10
            // pt character at YIndent 100 gives yPos round(682 / 72 × 300) = 2842.
            List<string> retVal = new List<string>();

            using ( System.IO.Stream fileStream = FileConversion.FileConverter.Licensing.GetLicenseStream(null))
                {
                Aspose.Pdf.License lic = new Aspose.Pdf.License();
                lic.SetLicense(fileStream);

                Aspose.Pdf.Document doc = new Aspose.Pdf.Document(pdfPath);
                foreach (Aspose.Pdf.Page page in doc.Pages)
                    {
                    // Rotation is cleared before absorbing so that positions are read in unrotated
                    // page space, and the original value is written to the rotation element; the
                    // document is not saved, so the file is unchanged.
                    Aspose.Pdf.Rotation prevRot = page.Rotate;
                    if (page.Rotate != Aspose.Pdf.Rotation.None)
                        page.Rotate = Aspose.Pdf.Rotation.None;

                    Aspose.Pdf.Text.TextFragmentAbsorber textAbsorber = new Aspose.Pdf.Text.TextFragmentAbsorber();
                    page.Accept(textAbsorber);
                    Aspose.Pdf.Text.TextFragmentCollection textFragmentCollection = textAbsorber.TextFragments;

                    XElement rootLetters = new XElement("letters");
                    void addToPageLetters(char c, int xPos, int yPos, int xDim, int yDim)
                        {
                        // Each letter stores the character's numeric code as its text, not the
                        // character itself.
                        XElement e = new XElement("letter", ((int)c).ToString());
                        e.Add(new XAttribute("xPos", xPos.ToString()));
                        e.Add(new XAttribute("yPos", yPos.ToString()));
                        e.Add(new XAttribute("xDim", xDim.ToString()));
                        e.Add(new XAttribute("yDim", yDim.ToString()));
                        rootLetters.Add(e);
                        }

                    bool hasContent = false;
                    bool hasParagraph = false;
                    foreach (Aspose.Pdf.Text.TextFragment textFragment in textFragmentCollection)
                        {
                        int? lastXIndent = null;
                        int? lastYIndent = null;
                        int? lastWidth = null;
                        foreach (Aspose.Pdf.Text.TextSegment textSegment in textFragment.Segments)
                            {
                            hasParagraph = true;
                            // j holds the character count; Characters is indexed from one, hence i
                            // + 1, while Text is indexed from zero.
                            for (int j = textSegment.Characters.Count, i = 0; i < j; i++)
                                {
                                char c = textSegment.Text[i];

                                Aspose.Pdf.Text.CharInfo curChar = textSegment.Characters[i + 1];
                                double xIndent = curChar.Position.XIndent;
                                double yIndent = (page.Rect.Height - curChar.Position.YIndent - curChar.Rectangle.Height);
                                double width = curChar.Rectangle.Width;
                                double height = curChar.Rectangle.Height;

                                xIndent = Convert.ToInt32((xIndent / 72.0) * (double)targetDpi);
                                yIndent = Convert.ToInt32((yIndent / 72.0) * (double)targetDpi);
                                width = Convert.ToInt32((width / 72.0) * (double)targetDpi);
                                height = Convert.ToInt32((height / 72.0) * (double)targetDpi);


                                addToPageLetters(c, (int)xIndent, (int)yIndent, (int)width, (int)height);
                                lastXIndent = (int)xIndent;
                                lastYIndent = (int)yIndent;
                                lastWidth = (int)width;
                                }
                            }

                        if (lastXIndent != null)
                            {
                            // A zero-size carriage-return letter is placed just right of each
                            // fragment's last character to mark where the fragment ends.
                            addToPageLetters('\r', (int)lastXIndent + (int)lastWidth, (int)lastYIndent, 0, 0);
                            hasContent = true;
                            }
                        }
                    // Remove the newline at the end
                    if (hasContent)
                        {
                        rootLetters.LastNode.Remove();
                        }

                    int rot = 0;
                    switch (prevRot)
                        {
                        case Aspose.Pdf.Rotation.on90: rot = 90; break;
                        case Aspose.Pdf.Rotation.on180: rot = 180; break;
                        case Aspose.Pdf.Rotation.on270: rot = 270; break;
                        }

                    rootLetters.Add(new XElement("rotation", rot));
                    // hasParagraph is set by any segment, so a page with segments but no
                    // characters still yields XML holding only the rotation element.
                    string letters = hasParagraph ? rootLetters.ToString() : null;

                    retVal.Add(letters);
                    }
                }
            return retVal.ToArray();
            }

        #region Embedded Classes
        /// <summary>
        /// Callback for each produced page, receiving the image bytes, the zero-based page index,
        /// and whether the bytes are a Group 4 TIFF rather than JPEG or PNG.
        /// </summary>
        public delegate void HandlePageDelegate( byte[] page, int pageIndex, bool isTiff );
        #endregion

    }
}
