using System;
using System.IO;

namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Thumbnails
{
    /// <summary>
    /// Wraps one GdPictureImaging instance. The public file-path and byte-array CreateJpeg
    /// overloads dispose it in their finally blocks, so an instance serves a single public call.
    /// The private helpers leave it open so that a public call can chain several of them.
    /// </summary>
    public class ThumbnailCreator : IDisposable
    {
        /// <summary>
        /// Quality passed to SaveAsStream for every thumbnail this class writes, whatever the
        /// source type.
        /// </summary>
        public static readonly int JpegQuality = 80;

        private GdPicture14.GdPictureImaging GdImg;
        private bool _disposed = false;

        public ThumbnailCreator()
        {
            GdImg = new GdPicture14.GdPictureImaging();

            // Setup GDPicture License
            var objLicense = new GdPicture14.LicenseManager();
            objLicense.RegisterKEY("YOUR_GDPICTURE_LICENSE_KEY");
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes a repeated Dispose, or the finalizer after an explicit
            // Dispose, a no-op.
            if (!this._disposed)
            {
                if (disposing)
                {
                    DisposeManagedResources();
                }

                DisposeUnmanagedResources();
                this._disposed = true;
            }
        }

        protected virtual void DisposeManagedResources()
        {

        }

        protected virtual void DisposeUnmanagedResources()
        {

        }

        ~ThumbnailCreator()
        {
            Dispose(false);
        }

        #region Create Thumbnail Methodss

        /// <summary>
        /// Returns null for an unrecognised format, an empty JPEG or any exception. It never
        /// releases imgHnd; the caller owns that handle.
        /// </summary>
        private byte[] CreateJpeg(int imgHnd, int width)
        {
            var ms = new MemoryStream();
            byte[] returnVal = null;
            int thumbnailHnd = 0;

            try
            {
                var imageFormat = GdImg.GetImageFormat(imgHnd);

                //if not an image, return null
                if (imageFormat == GdPicture14.DocumentFormat.DocumentFormatUNKNOWN)
                {
                    return null;
                }

                // Target height keeps the source aspect ratio. For example, width 200 on a
                // 1000x1500 image gives 200 * 1.5 = 300. Decimal division avoids integer
                // truncation, and a zero source width throws here and ends in the catch.
                var thumbWidth = Convert.ToInt32(Math.Round((width * ((decimal)GdImg.GetHeight(imgHnd) / (decimal)GdImg.GetWidth(imgHnd)))));
                thumbnailHnd = GdImg.CreateThumbnail(imgHnd, width, thumbWidth);
                GdImg.SaveAsStream(thumbnailHnd, ms, GdPicture14.DocumentFormat.DocumentFormatJPEG, ThumbnailCreator.JpegQuality);

                // An empty stream yields null rather than an empty array, so callers can test for
                // null alone.
                if (ms.Length > 0)
                {
                    returnVal = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(String.Format("{0}.CreateJpeg failed. Exception: {1}", "ThumbnailCreator", ex.Message), System.Diagnostics.TraceEventType.Error, "Imaging");
            }
            finally
            {
                if (thumbnailHnd != 0)
                {
                    GdImg.ReleaseGdPictureImage(thumbnailHnd);
                }
            }

            LogHelper.Log(String.Format("{0}.CreateJpeg complete", "ThumbnailCreator"), System.Diagnostics.TraceEventType.Verbose, "Imaging");
            return returnVal;
        }

        /// <summary>
        /// Accepts image data and width and returns the thumbnail in JPEG format.
        /// If the data is not a valid image, nothing is returned.
        /// </summary> 
        public byte[] CreateJpeg(byte[] imageData, int width)
        {
            // The requested width is used as is, whatever the image size.
            return CreateJpeg(imageData, (fullImageSize) => width);
        }

        /// <summary>
        /// The callback sees the full image size before any scaling and returns the target width.
        /// That lets callers cap or scale it.
        /// </summary>
        public byte[] CreateJpeg(byte[] imageData, Func<System.Drawing.Size, int> getWidthFromFullImageSizeCallback)
        {
            byte[] jpg = null;
            int hnd = 0;

            try
            {
                // Empty data returns null without touching GdPicture. Null data throws here, and
                // the catch logs it and returns null.
                if (imageData.Length > 0)
                {
                    hnd = GdImg.CreateGdPictureImageFromByteArray(imageData);

                    var fullWidth = GdImg.GetWidth(hnd);
                    var fullHeight = GdImg.GetHeight(hnd);

                    var fullImageSize = new System.Drawing.Size(fullWidth, fullHeight);
                    int width = getWidthFromFullImageSizeCallback(fullImageSize);

                    jpg = CreateJpeg(hnd, width);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(String.Format("{0}.CreateJpeg failed. Exception: {1}", "ThumbnailCreator", ex.Message), System.Diagnostics.TraceEventType.Error, "Imaging");
            }
            finally
            {
                if (hnd != 0)
                {
                    GdImg.ReleaseGdPictureImage(hnd);
                }

                GdImg.Dispose();
            }

            return jpg;
        }

        /// <summary>
        /// Accepts a file path and width and returns the thumbnail in JPEG format.
        /// If no thumbnail can be created for the file, nothing is returned.
        /// </summary> 
        public byte[] CreateJpeg(string filePath, int width)
        {
            return CreateJpeg(filePath, width, 1);
        }

        public byte[] CreateJpeg(string filePath, int width, int pageNumber)
        {
            byte[] returnVal = null;
            int hnd = 0;

            try
            {
                // Path.GetExtension throws on a null path, which lands in the outer catch. The
                // result is lower-cased without its dot, so "X.JPG" compares as "jpg".
                string fileExtension = Path.GetExtension(filePath).ToLower().Trim(new char[] { '.' });
                if (File.Exists(filePath) && !string.IsNullOrEmpty(fileExtension))
                {
                    if (fileExtension == "jpg" || fileExtension == "jpeg" || fileExtension == "gif" || fileExtension == "png" || fileExtension == "bmp" || fileExtension == "tiff" || fileExtension == "tif")
                    {
                        using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            // The handle only needs the stream while loading. The finally releases
                            // it even if CreateJpeg fails.
                            hnd = GdImg.CreateGdPictureImageFromStream(fs);
                        }

                        returnVal = CreateJpeg(hnd, width);
                    }
                    else if (fileExtension == "pdf")
                    {
                        using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            returnVal = GetJpegBytesFromPdfStream(fs, width, pageNumber);
                        }
                    }
                    else
                    {
                        // Only DWG files try the embedded preview. Every other type, and a DWG
                        // without a usable preview, goes on to PDF conversion.
                        if (DwgAttributeExtractor.IsDwgFile(filePath))
                        {
                            //GdPicture cannot read DWG. ACadSharp exposes an embedded thumbnail;
                            //extract it to a temp image file and create the thumbnail from that image using GdImg.
                            returnVal = TryCreateDwgThumbnail(filePath, width);
                        }

                        if (returnVal == null)
                        {
                            Imaging.FileConversion.FileConverter fileConverter = null;

                            try
                            {
                                fileConverter = new Imaging.FileConversion.FileConverter(filePath, false, true, null);
                                // The converter may yield something other than a PDF. Only PDF
                                // output is rendered; anything else leaves returnVal null.
                                fileExtension = Path.GetExtension(fileConverter.FilePath).ToLower().Trim(new char[] { '.' });
                                if (fileExtension == "pdf")
                                {
                                    var convertedStream = fileConverter.TryGetConvertedFileStream(null);
                                    if (convertedStream != null)
                                    {
                                        returnVal = GetJpegBytesFromPdfStream(convertedStream, width, pageNumber);
                                    }
                                }
                            }
                            catch
                            {
                                // if file conversion to pdf failed, method will return null and thumbnail will return default icon image
                            }
                            finally
                            {
                                if (fileConverter != null)
                                    fileConverter.Dispose();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(String.Format("{0}.CreateJpeg failed. Exception: {1}", "ThumbnailCreator", ex.Message), System.Diagnostics.TraceEventType.Error, "Imaging");
            }
            finally
            {
                if (hnd != 0)
                {
                    GdImg.ReleaseGdPictureImage(hnd);
                }

                GdImg.Dispose();
            }

            return returnVal;
        }

        /// <summary>
        /// Extracts the embedded preview image from a .dwg file (using ACadSharp) and renders it to a JPEG
        /// thumbnail. Returns null if the file is not a DWG or no embedded preview image could be acquired, so the caller
        /// can fall back to the default icon.
        /// </summary>
        private byte[] TryCreateDwgThumbnail(string filePath, int width)
        {
            string tempImageFile = null;

            try
            {
                using (var dwgReader = new ACadSharp.IO.DwgReader(filePath))
                {
                    var preview = dwgReader.ReadPreview();
                    if (preview != null && preview.RawImage != null && preview.RawImage.Length > 0)
                    {
                        //Some drawings store the preview image as a raw
                        //Windows DIB (BITMAPINFOHEADER + pixel data) rather than a standard image format.
                        //GdImg (like most image loaders) cannot decode a raw DIB, so detect it and prepend
                        //the 14-byte BMP file header before writing the temp image.
                        var imageBytes = preview.RawImage;
                        // A raw DIB begins with its header size, 40 for BITMAPINFOHEADER. The
                        // length test keeps ToUInt32 from reading past a short array.
                        var isRawDib = imageBytes.Length > 4 && BitConverter.ToUInt32(imageBytes, 0) == 40;
                        if (isRawDib)
                        {
                            imageBytes = PrependBmpFileHeader(imageBytes);
                        }

                        // A GUID name keeps concurrent calls from sharing a temp file.
                        tempImageFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + (isRawDib ? ".bmp" : ".png"));
                        File.WriteAllBytes(tempImageFile, imageBytes);

                        int hnd;
                        using (var fs = new FileStream(tempImageFile, FileMode.Open, FileAccess.Read))
                        {
                            hnd = GdImg.CreateGdPictureImageFromStream(fs);
                        }

                        if (hnd != 0)
                        {
                            var jpg = CreateJpeg(hnd, width);
                            // This handle is local to this branch, so it is released here rather
                            // than in a finally. CreateJpeg(int, int) catches its own exceptions,
                            // so this line is reached.
                            GdImg.ReleaseGdPictureImage(hnd);
                            return jpg;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(String.Format("{0}.{1} failed for '{2}'. Exception: {3}", "ThumbnailCreator", nameof(TryCreateDwgThumbnail), filePath, ex.Message), System.Diagnostics.TraceEventType.Error, "Imaging");
            }
            finally
            {
                // The temp file is removed on every path. Delete failures are swallowed so they
                // don't replace the thumbnail result or the logged error.
                if (tempImageFile != null)
                {
                    try { File.Delete(tempImageFile); } catch { }
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps a raw Windows DIB (BITMAPINFOHEADER + pixel data, bottom-up row order with no file
        /// signature) in a minimal BMP file (BITMAPFILEHEADER + DIB) so that image loaders (GdPicture, System.Drawing) can
        /// decode it.
        /// </summary>
        private static byte[] PrependBmpFileHeader(byte[] dibData)
        {
            var headerSize = BitConverter.ToUInt32(dibData, 0); //= BITMAPINFOHEADER size (40)
            var bitDepth = BitConverter.ToUInt16(dibData, 14);
            var colorsUsed = BitConverter.ToUInt32(dibData, 32);

            //The palette (if any) sits between the DIB header and the pixel data
            var paletteColors = colorsUsed;
            // Zero colours used means a full palette for depths of 8 bits or less. For example, 8
            // bpp gives 256 entries, 1024 bytes, and a pixel offset of 14 + 40 + 1024 = 1078. For
            // 24 bpp there is no palette and the offset is 54.
            if (paletteColors == 0 && bitDepth <= 8)
            {
                paletteColors = (uint)(1 << bitDepth); //= 2^bitDepth
            }
            var paletteSize = paletteColors * 4; //= RGBQUAD (4 bytes per palette entry)

            const uint bmpFileHeaderSize = 14;
            var pixelDataOffset = bmpFileHeaderSize + headerSize + paletteSize;
            // The file size is the 14-byte header plus the whole DIB. The reserved bytes 6 to 9
            // stay zero from array allocation.
            var fileSize = bmpFileHeaderSize + (uint)dibData.Length;

            var bmp = new byte[fileSize];
            bmp[0] = 0x42; //= 'B'
            bmp[1] = 0x4D; //= 'M'
            Array.Copy(BitConverter.GetBytes(fileSize), 0, bmp, 2, 4);
            Array.Copy(BitConverter.GetBytes(pixelDataOffset), 0, bmp, 10, 4);
            Array.Copy(dibData, 0, bmp, (int)bmpFileHeaderSize, dibData.Length);

            return bmp;
        }

        /// <summary>
        /// There is no catch here. Load or render errors propagate to the calling CreateJpeg, which
        /// logs them and returns null.
        /// </summary>
        private byte[] GetJpegBytesFromPdfStream(Stream stream, int width, int pageNumber)
        {
            byte[] returnVal = null;
            int hnd = 0;
            var pdf = new GdPicture14.GdPicturePDF();

            try
            {

                pdf.LoadFromStream(stream, false);
                var numPages = pdf.GetPageCount();
                // Clamps the page into range. For example, 0 or a negative number gives 1, 7 in a
                // 5-page PDF gives 5, and a page count of 0 still selects 1.
                var useablePageNumber = Math.Max(1, Math.Min(pageNumber, Math.Max(1, numPages)));

                pdf.SelectPage(useablePageNumber);

                //Sometimes GdPDF returns a fully blank image, especially with decently sized png's.
                //  We use this DPI to ensure the image isn't too large for the thumbnail.
                var renderDpi = Convert.ToInt32(Math.Max(Convert.ToDouble(72), Math.Min(Convert.ToDouble(180), Math.Ceiling(width / 8.5))));
                hnd = pdf.RenderPageToGdPictureImage(renderDpi, true);

                returnVal = CreateJpeg(hnd, width);
            }
            finally
            {
                if (hnd != 0)
                {
                    GdImg.ReleaseGdPictureImage(hnd);
                }

                pdf.CloseDocument();
                pdf.Dispose();
            }

            return returnVal;
        }

        #endregion
    }
}
