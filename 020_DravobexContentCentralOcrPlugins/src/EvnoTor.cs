/*
 * Turns page images into letter-level OCR XML, places stored OCR text as invisible words in a PDF,
 * and reads text from rectangular zones. PerformPageOcr loads a page, straightens it from
 * orientation readings, and runs recognition on the whole page or on two overlapping halves that
 * MergeResults joins. Every recognition call goes through DoOcrInternal, which writes each image
 * to a temporary TIFF, sends all of them as one multi-page request and turns page i back into
 * letters for input i. BuildPdf, ConvertPages and ConvertPage use that stored letter XML to size
 * and place words under each page image. PerformZonalOcr reuses stored letters when it has them
 * and otherwise runs cropped recognition on each zone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Drawing;
using System.Xml.Linq;
using System.Diagnostics;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.OcrPlugins
{
    /// <summary>
    /// An OCR plugin built on OcrPluginBase and exposed through IOcrPluginInterface; image ids come
    /// from GdImage and must be released by whoever loaded or clipped them.
    /// </summary>
    public class EvnoTor : OcrPluginBase, IOcrPluginInterface
    {
        /// <summary>
        /// One recognition request: an image id and the rectangle it was cut from, where
        /// Rectangle.Empty means the whole image.
        /// </summary>
        private struct DoOcrInput
        {
            /// <summary>
            /// DoOcrInternal rejects ids of zero or below, so a value here must come from a
            /// successful load or clip.
            /// </summary>
            public readonly int GdPictureImageId;
            /// <summary>
            /// Only Rect.X is added back to recognised X coordinates, which moves letters from a
            /// crop onto the page.
            /// </summary>
            public readonly Rectangle Rect;

            /// <summary>
            /// A whole-image input, marked by Rectangle.Empty.
            /// </summary>
            public DoOcrInput(int gdPictureImageId)
                : this(gdPictureImageId, Rectangle.Empty)
            {
            }

            public DoOcrInput(int gdPictureImageId, Rectangle rect)
            {
                GdPictureImageId = gdPictureImageId;
                Rect = rect;
            }
        }

        /// <summary>
        /// The fixed display name reported for this plugin.
        /// </summary>
        public string OcrName()
        {
            return "Dravobex OCR";
        }

        /// <summary>
        /// Returns letter XML for one page, or empty OCR data when neither OCR-and-rotate nor zonal
        /// OCR is needed. The bitonal stream is tried first and the original is used only if that
        /// load fails; a failure in either path is logged as a warning and rethrown after releasing
        /// the image.
        /// </summary>
        public XElement PerformPageOcr(Stream bitonalImageStream, Stream originalImageStream, bool zonalOcrRequired)
        {
            var gdImage = new GdImage();
            int imageID = 0;

            try
            {
                // Settings are read on each call, so a change takes effect on the next page.
                var ocrSettings = new OcrSettings();

                // Skip OCR and all image processing unless needed
                if (ocrSettings.OcrAndRotateEnabled || zonalOcrRequired)
                {
                    try
                    {
                        // If this load throws, imageID stays 0 and the original stream is tried
                        // instead.
                        imageID = gdImage.LoadImage(bitonalImageStream);
                    }
                    catch
                    {
                        try
                        {
                            // The original stream is also read later by
                            // DetectCorroboratedOrientation, which restores its position after
                            // use.
                            imageID = gdImage.LoadImage(originalImageStream);
                        }
                        catch
                        {
                            throw;
                        }
                    }

                    XElement result;
                    if (ocrSettings.SplitProcessing)
                    {
                        // The split path straightens the page even when OcrAndRotateEnabled is
                        // false, because both halves must share one orientation before their
                        // coordinates can be merged.
                        double corroboratedAngle = DetectCorroboratedOrientation(gdImage, imageID, originalImageStream);
                        ApplyRotation(gdImage, imageID, corroboratedAngle);

                        int width = gdImage.GetWidth(imageID);
                        int height = gdImage.GetHeight(imageID);
                        // Example: a page 2000 pixels wide at 300 dpi gives half 1000 and overlap
                        // 150, so the left crop covers x 0 to 1150 and the right crop covers x
                        // 1000 to 2000.
                        int half = width / 2;
                        int overlap = (int)(gdImage.GetHorizontalResolution(imageID) / 2f);

                        // Both crops go in one request; results[0] is the left crop and results[1]
                        // is the right crop, in input order.
                        XElement[] results = DoOcrWithCropping(
                            gdImage,
                            new DoOcrInput(imageID, new Rectangle(0, 0, half + overlap, height)),
                            new DoOcrInput(imageID, new Rectangle(half, 0, half, height)));

                        // The merged result records corroboratedAngle as its rotation. The
                        // per-crop rotation elements are dropped, because MergeResults copies only
                        // letter elements.
                        result = RetryOnceIfNoRecognizedCharacters(
                            MergeResults(corroboratedAngle, results[0], results[1], half),
                            () =>
                            {
                                // The retry cuts the same rectangles again from the image that is
                                // already rotated and overwrites the captured results array.
                                results = DoOcrWithCropping(
                                    gdImage,
                                    new DoOcrInput(imageID, new Rectangle(0, 0, half + overlap, height)),
                                    new DoOcrInput(imageID, new Rectangle(half, 0, half, height)));

                                return MergeResults(corroboratedAngle, results[0], results[1], half);
                            });
                    }
                    else
                    {
                        // Holds the total correction applied to the page, so the stored rotation
                        // matches the full turn and not just the last step.
                        double cumulative = 0;
                        if (ocrSettings.OcrAndRotateEnabled)
                        {
                            cumulative = DetectCorroboratedOrientation(gdImage, imageID, originalImageStream);
                            ApplyRotation(gdImage, imageID, cumulative);
                        }

                        result = DoOcr(gdImage, imageID);

                        if (ocrSettings.OcrAndRotateEnabled)
                        {
                            // A second reading is taken from the recognised text; a nonzero
                            // residual means the first correction was not enough.
                            double residual = PageRotation.Read(result);
                            if (residual != 0)
                            {
                                ApplyRotation(gdImage, imageID, residual);
                                // PageRotation.Combine joins the two turns, and the page is
                                // recognised again so the letter coordinates match the image after
                                // both rotations.
                                cumulative = PageRotation.Combine(cumulative, residual);
                                result = DoOcr(gdImage, imageID);
                            }
                        }

                        // The retry recognises the same image again, after every rotation above
                        // has been applied.
                        result = RetryOnceIfNoRecognizedCharacters(result, () => DoOcr(gdImage, imageID));
                        // Overwrites the rotation recorded by DoOcrInternal with the cumulative
                        // turn, so ConvertPage later rotates the stored image by the full amount.
                        if (ocrSettings.OcrAndRotateEnabled)
                            PageRotation.Write(result, cumulative);
                    }

                    // Clean up after ourselves before leaving...
                    gdImage.ReleaseImage(imageID);

                    return result;
                }
                else
                {
                    // OCR and zonal OCR not required tehrefore return empty OCR data
                    return GetEmptyOcrData();
                }
            }
            catch (Exception e)
            {
                // The exception is logged as a warning and then rethrown below, so callers still
                // see the failure.
                BusinessObjects.TheSystem.WriteEventLogEntryHandler.Invoke(e.ToString(), EventLogEntryType.Warning);

                // Clean up before rethrowing
                try
                {
                    // imageID may still be 0 here if loading failed; any error from this release
                    // or from collection is swallowed so that the original exception is the one
                    // rethrown.
                    gdImage.ReleaseImage(imageID);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch (Exception)
                {
                }
                throw;
            }
        }

        /// <summary>
        /// Writes the pages to outputFilePath as one PDF, page by page and in collection order, and
        /// then optionally rewrites the same file as PDF/A-1b.
        /// </summary>
        public void BuildPdf(CaptureJobSinglePageImageItemCollection pages, String workingFolder, string outputFilePath, bool generatePDFA)
        {
            var gdImage = new GdImage();

            //Create the PDF Doc
            try
            {
                // The document is disposed before the PDF/A conversion below, so the file is
                // complete and closed when that conversion reopens it.
                using (var doc = new O2S.Components.PDF4NET.PDFDocument())
                {
                    doc.SerialNumber = "PDF4NET-SERIAL-NUMBER-PLACEHOLDER";

                    // Creator is the only metadata field given a value; the other fields are set
                    // to empty strings.
                    var documentInformation = new O2S.Components.PDF4NET.PDFDocumentInformation();
                    documentInformation.Author = "";
                    documentInformation.Producer = "";
                    documentInformation.Keywords = "";
                    documentInformation.Subject = "";
                    documentInformation.Title = "";
                    documentInformation.Creator = "Content Central by Dravobex";
                    doc.DocumentInformation = documentInformation;

                    doc.PDFVersion = O2S.Components.PDF4NET.PDFVersion.Version_1_6;
                    doc.PageLayout = O2S.Components.PDF4NET.PDFPageLayout.SinglePage;

                    using (Stream outputStream = new FileStream(outputFilePath, FileMode.Create))
                    {    
                        // Between BeginSave and EndSave each page is written as soon as
                        // ConvertPages calls SavePage, so finished pages do not pile up in memory.
                        doc.BeginSave(outputStream);

                        for (int i = 0; i < pages.Count; i++)
                        {
                            var imageData = new CaptureJobSinglePageImageItemData();
                            // Each page record is loaded from its primary key to get the image
                            // bytes, the CCITT bytes and the stored OCR XML.
                            imageData.LoadByPrimaryKey(pages[i].Id.Value);
                            XElement ocrData = GetEmptyOcrData();
                            try
                            {
                                // If the stored XML is missing or cannot be parsed, the empty OCR
                                // data from above is kept and the page is added with no text
                                // layer.
                                ocrData = XElement.Parse(imageData.ItemOcrXml);
                            }
                            catch { }
                            ConvertPages(gdImage, imageData.ItemData, imageData.ItemDataCcittGroup4, doc, ocrData, generatePDFA);
                        }

                        doc.EndSave();
                        outputStream.Flush();
                    }
                }

                // this is to make it pdfA... in this case it re writes the same file but with the proper metadata...
                if (generatePDFA)
                {
                    // Reads and writes the same path, converting the finished file in place.
                    Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf.PdfGeneration.ConvertToPdfA_1b(outputFilePath, outputFilePath);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fills zone.Result for each zone. Letters are taken from the stored OCR XML when there is
        /// some, and otherwise a fresh recognition runs on a crop of the page image.
        /// </summary>
        public void PerformZonalOcr(string singlePageImagePath, List<OcrZone> zones, string ocrXmlString)
        {
            var gdImage = new GdImage();
            var imageID = 0;
            try
            {
                XElement ocrXml = null;

                // A string of 20 characters or fewer is treated as having no stored OCR, so each
                // zone is recognised again from the image.
                if (ocrXmlString.Length > 20)
                {
                    ocrXml = XElement.Parse(ocrXmlString);
                }

                // The image is loaded even when stored XML exists, because its resolution turns
                // zone measurements into pixels.
                imageID = gdImage.LoadImage(singlePageImagePath);

                foreach (var zone in zones)
                {
                    // Zone values are multiplied by the image resolution; for example Left 1.5
                    // with a horizontal resolution of 300 gives x 450.
                    var x = (int)(gdImage.GetHorizontalResolution(imageID) * zone.Left);
                    var y = (int)(gdImage.GetVerticalResolution(imageID) * zone.Top);
                    var width = (int)(gdImage.GetHorizontalResolution(imageID) * zone.Width);
                    var height = (int)(gdImage.GetVerticalResolution(imageID) * zone.Height);

                    if (ocrXml != null)
                    {
                        // Any letter whose box touches or overlaps the zone is kept, then grouped
                        // into words and joined with single spaces.
                        zone.Result = WordsToString(MakeWords(GetZoneLetters(ocrXml, x, y, width, height)));
                    }
                    else
                    {
                        // The crop is released inside DoOcrWithCropping; only the loaded page
                        // image is released in the finally block below.
                        var ocrResults = DoOcrWithCropping(
                            gdImage,
                            new DoOcrInput(imageID, new Rectangle(x, y, width, height)));

                        zone.Result = WordsToString(MakeWords(ocrResults[0]));
                    }

                    // remove zone spaces if required
                    var docTypeFieldZone = zone.Tag as DocTypeFieldRecognitionZone;
                    if (docTypeFieldZone != null)
                    {
                        // RemoveSpaces is read with .Value, so a DocTypeFieldRecognitionZone here
                        // needs that setting to be present.
                        if (docTypeFieldZone.RemoveSpaces.Value)
                        {
                            // Removes every space, including those inserted by WordsToString
                            // between words.
                            zone.Result = zone.Result.Replace(" ", "");
                        }
                    }
                }
            }
            finally
            {
                // An id of 0 means loading never succeeded, so there is nothing to release.
                if (imageID != 0)
                {
                    gdImage.ReleaseImage(imageID);
                }
            }
        }

        /// <summary>
        /// Loads the page image and its CCITT form as two separate ids, builds one PDF page from
        /// them, writes that page, and releases both ids.
        /// </summary>
        private void ConvertPages(GdImage gdImage, byte[] imageData, byte[] ccittImageData, O2S.Components.PDF4NET.PDFDocument doc, XElement ocrElement, bool generatePDFA)
        {
            // Load the normal image first as this is the one that will determine the resolution, etc
            int imageId = gdImage.LoadImage(imageData);
            // The CCITT id supplies the pixel size and resolution that word coordinates are
            // measured against.
            int ccittImageId;
            try
            {
                // Try and load the CCITT special image if one exists. It may not if it is a source image that only generates one output file...
                ccittImageId = gdImage.LoadImage(ccittImageData);
            }
            catch
            {
                // In this case simply use the same normal image
                try
                {
                    // The fallback loads imageData a second time, so ccittImageId is always
                    // separate from imageId and both can be released without conflict.
                    ccittImageId = gdImage.LoadImage(imageData);
                }
                catch
                {
                    throw;
                }
            }
            ConvertPage(gdImage, imageId, ccittImageId, doc, ocrElement, generatePDFA);
            // ConvertPage has just added this page at the end of the document, so Count - 1 is its
            // index.
            doc.SavePage(doc.Pages.Count - 1);
            gdImage.ReleaseImage(imageId);
            gdImage.ReleaseImage(ccittImageId);
        }

        /// <summary>
        /// Adds one page sized from the image. It first draws the OCR words as invisible text, then
        /// draws the image stretched over the whole page on top of them.
        /// </summary>
        private void ConvertPage(GdImage gdImage, int imageID, int ccittImageID, O2S.Components.PDF4NET.PDFDocument doc, XElement ocrElement, bool generatePDFA)
        {
            // The rotation stored with the OCR is applied to imageID only; ccittImageID stays
            // unrotated, which is why its width and height swap roles below for 90 and 270.
            var rotation = GetRotationFromOCR(ocrElement);
            // Same mapping as ApplyRotation: a reading of 90 is undone by a 270 degree clockwise
            // turn, 270 by a 90 degree turn, and 180 by 180. Any other value leaves the image as
            // it is.
            if (rotation == 90)
            {
                //rotate the original image for gooooood (bad) measure
                gdImage.RotateImage(imageID, RotateFlipType.Rotate270FlipNone);
            }
            else if (rotation == 180)
            {
                //rotate the original image for gooooood (bad) measure
                gdImage.RotateImage(imageID, RotateFlipType.Rotate180FlipNone);
            }
            else if (rotation == 270)
            {
                //rotate the original image for gooooood (bad) measure
                gdImage.RotateImage(imageID, RotateFlipType.Rotate90FlipNone);
            }

            // The text uses a transparent brush and pen, so the words are placed on the page
            // without any visible ink.
            var transparent = new O2S.Components.PDF4NET.Graphics.PDFBrush(new O2S.Components.PDF4NET.Graphics.PDFRgbColor(Color.Transparent));
            var nopen = new O2S.Components.PDF4NET.Graphics.PDFPen(new O2S.Components.PDF4NET.Graphics.PDFRgbColor(Color.Transparent));

            var page = doc.AddPage();

            // Page size is in points, at 72 per inch; for example 8.5 inches wide gives 612.
            page.Height = gdImage.GetHeightInInches(imageID) * 72;
            page.Width = gdImage.GetWidthInInches(imageID) * 72;

            // MakeWords groups the stored letters into word elements that carry x, y, width and
            // height attributes.
            var words = from link in MakeWords(ocrElement).Descendants("word") select link;

            if (words.Count() > 0)
            {
                // Coordinates in the stored XML are in pixels of the unrotated CCITT image, so
                // that image's size is the reference for scaling.
                double refWidth = gdImage.GetWidth(ccittImageID);
                double refHeight = gdImage.GetHeight(ccittImageID);
                // The font data is loaded from the plugin resources once per page and rewound each
                // time a font is built from it.
                double refRes = gdImage.GetHorizontalResolution(ccittImageID); // get the X resolution, the Y should be the same as the X

                //first figure out the minimum font size for the pdfa doc
                var ttfStream = new MemoryStream(Dravobex.ContentCentral.EvnoTor.Properties.Resources.pdf4net_verdana);

                foreach (XElement wordElement in words)
                {
                    var x = 0.0;
                    var width = 0.0;
                    var y = 0.0;

                    // Stops reading attributes once all four known names have been seen; the
                    // height value is parsed but not kept.
                    byte attCount = 0;

                    foreach (XAttribute i in wordElement.Attributes())
                    {
                        switch (i.Name.LocalName.ToLower())
                        {
                            case "x":
                                x = double.Parse(i.Value);
                                attCount++;
                                break;
                            case "y":
                                y = double.Parse(i.Value);
                                attCount++;
                                break;
                            case "width":
                                width = double.Parse(i.Value);
                                attCount++;
                                break;
                            case "height":
                                double.Parse(i.Value);
                                attCount++;
                                break;
                            default:
                                break;
                        }

                        if (attCount == 4)
                        {
                            break;
                        }
                    }

                    // Example: with refWidth 2550 and a page 612 points wide, x 1275 maps to 306
                    // points.
                    var newX = page.Width * x / refWidth;
                    var newY = page.Height * y / refHeight;
                    // For a quarter turn the page was built from the rotated image while the
                    // reference size is still unrotated, so width and height swap in the scaling.
                    if (rotation == 90 || rotation == 270)
                    {
                        newX = page.Width * x / refHeight;
                        newY = page.Height * y / refWidth;
                    }

                    // The word's pixel width divided by the reference resolution gives its width
                    // in inches; for example 300 pixels at 300 dpi is 1 inch.
                    double desiredStringWidthInInches = width / refRes;

                    // The font stream is rewound before each use because building a TrueTypeFont
                    // reads it from its current position.
                    ttfStream.Position = 0;
                    O2S.Components.PDF4NET.Graphics.Fonts.PDFFontBase font;
                    // PDF/A output uses the bundled TrueType font; otherwise the standard Courier
                    // face is used, which needs no font data.
                    if (generatePDFA)
                    {
                        font = new O2S.Components.PDF4NET.Graphics.Fonts.TrueTypeFont(ttfStream, 10.0, true, true);
                    }
                    else
                    {
                        font = new O2S.Components.PDF4NET.Graphics.Fonts.PDFFont(O2S.Components.PDF4NET.Graphics.Fonts.PDFFontFace.Courier, 10.0);
                    }
                    // Measures the word at size 10 and converts the result from points to inches.
                    double defaultStringWidthInInches = font.MeasureString(wordElement.Value) / 72.0;
                    // Scales size 10 by the ratio of the wanted width to the measured width; for
                    // example a 1 inch target and a 0.5 inch measurement give size 20.
                    double fontHeightInInchesForDesiredWidth = 10.0 * desiredStringWidthInInches / defaultStringWidthInInches;

                    // Force a size limit, for some reason some OCR can return dimensions way larger than the actual text...
                    if (fontHeightInInchesForDesiredWidth > 30.0)
                    {
						// Oversized results are reset to 10, not clamped to 30.
						fontHeightInInchesForDesiredWidth = 10.0;
					}

                    // Now re-create the font at the correct size and make it a TTF or not...
                    if (generatePDFA)
                    {
                        // The stream was read by the size-10 font above, so it is rewound again
                        // before the final font is built.
                        ttfStream.Position = 0;
                        font = new O2S.Components.PDF4NET.Graphics.Fonts.TrueTypeFont(ttfStream, fontHeightInInchesForDesiredWidth, true, true);
                    }
                    else
                    {
                        font = new O2S.Components.PDF4NET.Graphics.Fonts.PDFFont(O2S.Components.PDF4NET.Graphics.Fonts.PDFFontFace.Courier, fontHeightInInchesForDesiredWidth);
                    }

                    // Each word's top-left corner is placed at its scaled position, with no
                    // rotation.
                    page.Canvas.DrawText(wordElement.Value, font, nopen, transparent, newX, newY, 0, O2S.Components.PDF4NET.Graphics.PDFTextAlign.TopLeft);
                }
                // The stream is closed only when words were found, because that is the only case
                // in which it was created.
                ttfStream.Close();
                ttfStream.Dispose();
            }


            // Enclose in a couple of checks so that large images or a lack of GDI resources don't cause the whole process to crash out
            try
            {
                using (var image3 = gdImage.GetBitmap(imageID))
                {
                    Bitmap img3 = null;
                    try
                    {
                        // The clone is the bitmap handed to the PDF, and the finally block
                        // disposes it whether or not drawing succeeds.
                        img3 = (Bitmap)image3.Clone();
                        if (image3.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
                        {
                            //converts to RGB so convert it to ARGB
                            img3.Dispose();
                            // A 32bppRgb bitmap is replaced with a 32bppArgb copy of the same size
                            // before drawing.
                            img3 = image3.Clone(new Rectangle(0, 0, image3.Width, image3.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        }

                        // add the scaled to fit image
                        page.Canvas.DrawImage(img3, 0, 0, page.Width, page.Height, 0, O2S.Components.PDF4NET.Graphics.Shapes.PDFKeepAspectRatio.None);
                    }
                    finally
                    {
                        img3?.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while getting, copying or drawing the bitmap is rethrown as a
                // general Exception whose message includes the inner message.
                throw new Exception("Cannot get or process bitmap from image data: " + e.Message);
            }

            // Collection runs after each page so that the bitmap copies made above are reclaimed
            // before the next page.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Returns the value of the first rotation element found anywhere in the OCR XML, or 0 when
        /// there is none.
        /// </summary>
        private double GetRotationFromOCR(XElement ocrElement)
        {
            //SECTION: Get the rotation for external use later...
            var rotation = (from link in ocrElement.Descendants("rotation") select link).FirstOrDefault();
            if (rotation != null)
            {
                return double.Parse(rotation.Value);
            }

            return 0;
        }

        /// <summary>
        /// Recognises every input in one request and returns one letters element per input, in the
        /// same order, each with a rotation element added. Inputs whose bit depth is above 1 are
        /// passed to ConvertToBitonalForOcr using the input's own image id.
        /// </summary>
        private XElement[] DoOcrInternal(GdImage gdImage, DoOcrInput[] inputs)
        {
            if (gdImage == null)
            {
                throw new ArgumentNullException("gdImage");
            }

            if (inputs == null)
            {
                throw new ArgumentNullException("inputs");
            }

            // An empty array, or any id of zero or below, fails before any temporary file is
            // created.
            if (inputs.Length == 0 || inputs.Any(input => input.GdPictureImageId <= 0))
            {
                throw new ArgumentException("At least one valid OCR input is required.", "inputs");
            }

            int inputCount = inputs.Length;
            // Temporary files are tracked from the moment they are created, so the finally block
            // deletes them even if saving or recognition fails partway through.
            var tempFiles = new List<TempFile>(inputCount);

            try
            {
                var resultsList = new List<XElement>();
                var tempFilePaths = new List<string>(inputCount);

                foreach (DoOcrInput input in inputs)
                {
                    tempFiles.Add(new TempFile());
                    string fullPath = tempFiles[tempFiles.Count - 1].Path;
                    tempFilePaths.Add(fullPath);

                    if (gdImage.GetBitDepth(input.GdPictureImageId) > 1)
                    {
                        gdImage.ConvertToBitonalForOcr(input.GdPictureImageId);
                    }

                    // Each input becomes one TIFF file, and tempFilePaths keeps the files in input
                    // order.
                    gdImage.SaveAsTIFF(input.GdPictureImageId, fullPath, 75);
                }
                using (var ocrEngine = new Dravobex.Ocr.OcrEngine())
                {
                    var tConfig1 = new Dravobex.Ocr.TesseractConfiguration();

                    // All paths go in a single request as one multi-page input, so one result is
                    // expected back, with one page per path.
                    var requestInputs =
                    new Dravobex.Ocr.CrossProcess.CreateLayoutFilesRequest.Input[]
                    {
                        new Dravobex.Ocr.CrossProcess.CreateLayoutFilesRequest.Input(new Dravobex.Ocr.OcrInput(tempFilePaths.ToArray(), null)),
                    };
                    // Recognition runs through UseIronOcrEngineOutProc; the proxy's Read returns
                    // one result for each request input.
                    var layoutResults =
                        ocrEngine.UseIronOcrEngineOutProc(
                            tConfig1,
                        itProxy =>
                        {
                            return itProxy.Read(requestInputs);
                        });

                    if (layoutResults == null || layoutResults.Length != 1 || layoutResults[0]?.Pages == null)
                    {
                        throw new InvalidOperationException("The OCR worker returned an invalid page collection.");
                    }

                    IronOcr.OcrResult layoutResultsLocal = layoutResults[0];
                    int pageCount = layoutResultsLocal.Pages.Length;
                    // A page count that differs from the input count would pair pages with the
                    // wrong crops, so the mismatch is rejected.
                    if (pageCount != inputCount)
                    {
                        throw new InvalidOperationException(
                            string.Format("The OCR worker returned {0} pages for {1} page inputs.", pageCount, inputCount));
                    }

                    for (int i = 0; i < inputCount; i++)
                    {
                        DoOcrInput input = inputs[i];
                        var layoutResultsPage = layoutResultsLocal.Pages[i];
                        if (layoutResultsPage == null)
                        {
                            throw new InvalidOperationException(
                                string.Format("The OCR worker returned no page for input {0}.", i + 1));
                        }

                        // Passes the crop's X offset and the pixel size of the image actually
                        // sent, so letter coordinates are scaled back from the engine's page size
                        // to image pixels.
                        XElement letterData = SaveOCRLetters(
                            layoutResultsPage,
                            input.Rect.X,
                            gdImage.GetWidth(input.GdPictureImageId),
                            gdImage.GetHeight(input.GdPictureImageId));

                        // Normalise the reported rotation to {0, 90, 180, 270} so the persisted XML is consistent.
                        int rotation = Convert.ToInt32(layoutResultsPage.Rotation % 360);
                        // Example: a reported rotation of 271.4 becomes 271, then 271 / 90 rounds
                        // to 3, giving 270. A report of 350 rounds to 4, giving 360, which becomes
                        // 0.
                        rotation = Convert.ToInt32(Math.Round(rotation / 90f) * 90) % 360;

                        // The rotation is stored as a child of the letters element; PerformPageOcr
                        // and ConvertPage read it from there.
                        letterData.Add(new XElement("rotation", rotation));
                        resultsList.Add(letterData);
                    }
                }

                return resultsList.ToArray();
            }
            catch
            {
                throw;
            }
            finally
            {
                // Clean up before ending this method
                foreach (TempFile file in tempFiles)
                {
                    if (file != null)
                    {
                        file.Dispose();
                    }
                }
            }

        }

        /// <summary>
        /// Clips each input that has a rectangle into a new image, recognises all inputs together,
        /// and releases every clip afterwards, even if recognition throws.
        /// </summary>
        private XElement[] DoOcrWithCropping(GdImage gdImage, params DoOcrInput[] inputs)
        {
            var clippedImages = new List<int>();

            try
            {
                var inputsList = new List<DoOcrInput>();
                foreach (DoOcrInput input in inputs)
                {
                    // A whole-image input is passed through unchanged, so its image id is not
                    // released here.
                    if (input.Rect.IsEmpty)
                    {
                        inputsList.Add(input);
                    }
                    else
                    {
                        clippedImages.Add(gdImage.ClipImage(input.GdPictureImageId, input.Rect));
                        // The clip's id is paired with the original rectangle so SaveOCRLetters
                        // can add Rect.X back. The split crops start at Y 0, so their Y values
                        // already match the page.
                        inputsList.Add(new DoOcrInput(clippedImages[clippedImages.Count - 1], input.Rect));
                    }
                }
                return DoOcrInternal(gdImage, inputsList.ToArray());
            }
            finally
            {
                foreach (int clippedImage in clippedImages)
                {
                    if (clippedImage != 0)
                    {
                        gdImage.ReleaseImage(clippedImage);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the image to a temporary TIFF and asks DocumentRecognition for its orientation;
        /// the file is deleted when the using block ends.
        /// </summary>
        private static double DetectOrientation(GdImage gdImage, int imageID)
        {
            using (TempFile tempFile = new TempFile())
            {
                gdImage.SaveAsTIFF(imageID, tempFile.Path, 75);

                var ocrInput = new Dravobex.Ocr.OcrInput(new string[] { tempFile.Path }, null);

                return Dravobex.Ocr.Imaging.Recognition.DocumentRecognition.Instance.GetImageOrientationExternal(ocrInput);
            }
        }

        // Reads the orientation from the image and, when the first reading is not upright and the original uploaded
        // stream is usable, from the original image too; PageRotation then settles on the rotation from both readings.
        private static double DetectCorroboratedOrientation(GdImage gdImage, int imageID, Stream originalImageStream)
        {
            // The first reading comes from the image as currently loaded, which is the bitonal
            // page when that stream loaded successfully.
            double fromImage = DetectOrientation(gdImage, imageID);

            // CanSeek/CanRead are checked because .NET Framework Stream.Position throws NotSupportedException otherwise.
            if (fromImage == 0 || originalImageStream == null || !originalImageStream.CanRead || !originalImageStream.CanSeek)
            {
                // An upright first reading is accepted without loading the original a second time.
                return fromImage;
            }

            // The caller may read the stream later; leave it at the caller's position.
            long position = originalImageStream.Position;
            // 0 marks that no second image was loaded, so the finally block knows whether to
            // release one.
            int originalImageId = 0;
            double? fromOriginal = null;
            try
            {
                // Rewinds before loading, since the stream may have been read already.
                originalImageStream.Position = 0;
                originalImageId = gdImage.LoadImage(originalImageStream);
                if (originalImageId > 0)
                {
                    // fromOriginal stays null if loading throws or returns an id of 0 or below,
                    // and PageRotation.Corroborate then receives only the first reading.
                    fromOriginal = DetectOrientation(gdImage, originalImageId);
                }
            }
            catch
            {
                // No usable original image; keep the single reading.
            }
            finally
            {
                // The nested finally restores the stream position even if releasing the second
                // image throws.
                try
                {
                    if (originalImageId != 0)
                    {
                        gdImage.ReleaseImage(originalImageId);
                    }
                }
                finally
                {
                    originalImageStream.Position = position;
                }
            }

            return PageRotation.Corroborate(fromImage, fromOriginal);
        }

        /// <summary>
        /// Undoes a detected orientation by turning the image the other way. Only 90, 180 and 270
        /// cause a turn; any other value, 0 included, leaves the image unchanged.
        /// </summary>
        private static void ApplyRotation(GdImage gdImage, int imageID, double orientation)
        {
            if (orientation == 90)
            {
                //rotate the original image for gooooood (bad) measure
                gdImage.RotateImage(imageID, RotateFlipType.Rotate270FlipNone);
            }
            else if (orientation == 180)
            {
                //rotate the original image for gooooood (bad) measure
                gdImage.RotateImage(imageID, RotateFlipType.Rotate180FlipNone);
            }
            else if (orientation == 270)
            {
                //rotate the original image for gooooood (bad) measure
                gdImage.RotateImage(imageID, RotateFlipType.Rotate90FlipNone);
            }
        }
        /// <summary>
        /// Recognises the whole image as a single input and returns its one letters element.
        /// </summary>
        private XElement DoOcr(GdImage gdImage, int imageID)
        {
            var singlePage = new DoOcrInput[] { new DoOcrInput(imageID) };
            XElement[] results = DoOcrInternal(gdImage, singlePage);
            return results[0];
        }

        /// <summary>
        /// Returns the first result if it has at least one visible character; otherwise it runs the
        /// retry once and returns that result even if it is also empty. Both results must pass
        /// ValidateOcrResult.
        /// </summary>
        private static XElement RetryOnceIfNoRecognizedCharacters(XElement initialResult, Func<XElement> retry)
        {
            if (retry == null)
            {
                throw new ArgumentNullException("retry");
            }

            // Validation comes before the character check, because HasRecognizedCharacters parses
            // letter values without guarding against bad input.
            ValidateOcrResult(initialResult);
            if (HasRecognizedCharacters(initialResult))
            {
                return initialResult;
            }

            XElement retryResult = retry();
            ValidateOcrResult(retryResult);
            return retryResult;
        }

        /// <summary>
        /// Throws unless the root is named letters, every letter value parses as an unsigned 16-bit
        /// character code, and every letter has integer xPos, yPos, xDim and yDim attributes.
        /// </summary>
        private static void ValidateOcrResult(XElement ocrResult)
        {
            if (ocrResult == null)
            {
                throw new InvalidOperationException("The OCR engine returned no XML result.");
            }

            if (ocrResult.Name.LocalName != "letters")
            {
                throw new InvalidOperationException("The OCR engine returned an unexpected XML result root.");
            }

            foreach (XElement letter in ocrResult.Descendants("letter"))
            {
                ushort character;
                // Letter values are numeric character codes, not characters; for example A is
                // stored as 65.
                if (!ushort.TryParse(letter.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out character))
                {
                    throw new InvalidOperationException("The OCR engine returned a malformed character value.");
                }

                // MakeWords and the zone code read these four attributes with int.Parse, so a
                // malformed value is caught here first.
                foreach (string coordinateName in new[] { "xPos", "yPos", "xDim", "yDim" })
                {
                    XAttribute coordinate = letter.Attribute(coordinateName);
                    int coordinateValue;
                    if (coordinate == null
                        || !int.TryParse(coordinate.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out coordinateValue))
                    {
                        throw new InvalidOperationException("The OCR engine returned malformed character coordinates.");
                    }
                }
            }
        }

        private static bool HasRecognizedCharacters(XElement ocrResult)
        {
            // Example: letters 32 and 13 decode to a space and a carriage return, which do not
            // count, while 65 decodes to A, which does.
            return ocrResult.Descendants("letter")
                .Select(letter => (char)ushort.Parse(letter.Value, NumberStyles.Integer, CultureInfo.InvariantCulture))
                .Any(character => !char.IsWhiteSpace(character) && !char.IsControl(character));
        }

        /// <summary>
        /// Joins the text of every word element with single spaces and returns an empty string when
        /// there are no words.
        /// </summary>
        private string WordsToString(XElement ocrElement)
        {
            var sb = new StringBuilder();
            var words = from link in ocrElement.Descendants("word") select link;
            if (words.Count() > 0)
            {
                foreach (XElement wordElement in words)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(' ');
                    }

                    sb.Append(wordElement.Value);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Flattens one recognised page into letter elements in reading order. A space follows each
        /// word and a carriage return follows each line, and the trailing space of each line and
        /// the trailing carriage return of the page are removed.
        /// </summary>
        private XElement SaveOCRLetters(IronOcr.OcrResult.Page resultsPage, int xoffset, int sourceWidth, int sourceHeight)
        {
            // A zero size on either side would make the scale factors below divide by zero or come
            // out as zero.
            if (sourceWidth <= 0 || sourceHeight <= 0 || resultsPage.Width <= 0 || resultsPage.Height <= 0)
            {
                throw new InvalidOperationException("OCR returned invalid page dimensions.");
            }

            // Scale factors from the engine's page size to the pixel size of the image that was
            // sent; for example a source 1000 wide and an engine page 2000 wide give 0.5.
            var xMod = sourceWidth / (double)resultsPage.Width;
            var yMod = sourceHeight / (double)resultsPage.Height;

            XElement gotData = GetEmptyOcrData();

            // prevX and prevY carry the right edge of the last placed letter, and the space and
            // carriage-return entries are positioned there.
            var prevX = 0;
            var prevY = 0;
            if (resultsPage.Lines.Length != 0)
            {
                XElement previousLine = null;
                foreach (var line in resultsPage.Lines)
                {
                    if (line.Words.Length != 0)
                    {
                        XElement previousWord = null;
                        foreach (var word in line.Words)
                        {
                            if (word.Characters.Length != 0)
                            {
                                foreach (var letter in word.Characters)
                                {
                                    // Only the first character of each recognised character's text
                                    // is kept.
                                    var letterUnicode = letter.Text[0];
                                    var letterObjec = new DravobexOcrLetter(letterUnicode);

                                    if (letterUnicode == 13 || letterUnicode == 32)
                                    {
                                        // CR and space don't have spatial data
                                        letterObjec.X = prevX;
                                        letterObjec.Y = prevY;
                                    }
                                    else
                                    {
                                        // Example: with xMod 0.5 and xoffset 1000, a letter at
                                        // engine X 400 is stored at 1200.
                                        prevX = (int)Math.Round(letter.X * xMod) + xoffset;
                                        letterObjec.X = prevX;
                                        prevY = (int)Math.Round(letter.Y * yMod);
                                        letterObjec.Y = prevY;
                                    }

                                    // Width is the difference of the two rounded edges, so
                                    // adjacent letters neither overlap nor leave gaps; for example
                                    // X 400 and width 6 at 0.5 give 203 - 200 = 3.
                                    letterObjec.Width = Math.Max(0, (int)Math.Round((letter.X + letter.Width) * xMod) - (int)Math.Round(letter.X * xMod));
                                    // prevX moves to the letter's right edge, so a separator that
                                    // follows sits where the letter ends.
                                    prevX += letterObjec.Width;
                                    letterObjec.Height = Math.Max(0, (int)Math.Round((letter.Y + letter.Height) * yMod) - (int)Math.Round(letter.Y * yMod));

                                    gotData.Add(letterObjec.ToXml());
                                }
                            }

                            // The separator is created for every word, including words with no
                            // characters, so previousWord is never null when the line loop ends.
                            previousWord = new DravobexOcrLetter(32) { X = prevX, Y = prevY }.ToXml();
                            gotData.Add(previousWord);
                        }

                        // Drops the space after a line's last word, so the line ends with the
                        // carriage return added next.
                        previousWord.Remove();
                    }

                    // A carriage return is added for every line, including lines with no words,
                    // which keeps previousLine set whenever the Lines array is non-empty.
                    previousLine = new DravobexOcrLetter(13) { X = prevX, Y = prevY }.ToXml();
                    gotData.Add(previousLine);
                }

                previousLine.Remove();
            }

            return gotData;
        }

        /// <summary>
        /// Groups letters into word elements, ending a word at each space or carriage return. Each
        /// word records its smallest x and the extent of its letter boxes. A null input returns an
        /// empty ocr element.
        /// </summary>
        private XElement MakeWords(XElement lettersElement)
        {
            var data = new XElement("ocr");
            if (lettersElement == null)
            {
                return data;
            }

            var sb = new StringBuilder();
            // 99999 is a starting minimum that the first real letter replaces; width and height
            // collect the largest right and bottom edges before being turned into extents.
            var x = 99999;
            var y = 99999;
            var width = 0;
            var height = 0;

            foreach (XElement letterElement in lettersElement.Descendants("letter"))
            {
                var letter = new DravobexOcrLetter(letterElement);
                // A separator closes the current word and resets the box, so separators never
                // appear inside word text.
                if (letter.Chr == 32 || letter.Chr == 13)
                {
                    var wordElement = new XElement("word", RepairCommonWordErrors(sb.ToString()));
                    wordElement.Add(new XAttribute("x", x));
                    wordElement.Add(new XAttribute("y", height));
                    wordElement.Add(new XAttribute("width", width - x));
                    wordElement.Add(new XAttribute("height", height - y));
                    data.Add(wordElement);

                    sb = new StringBuilder();
                    x = 99999;
                    y = 99999;
                    width = 0;
                    height = 0;
                    continue;
                }

                var iX = int.Parse(letterElement.Attribute("xPos").Value);
                var iY = int.Parse(letterElement.Attribute("yPos").Value);
                var iWidth = int.Parse(letterElement.Attribute("xDim").Value);
                var iheight = int.Parse(letterElement.Attribute("yDim").Value);

                if (letter.Y < y)
                {
                    y = letter.Y;
                }

                if (letter.X < x)
                {
                    x = letter.X;
                }

                // Example: letters at X 100 width 20 and X 125 width 18 give x 100 and a largest
                // right edge of 143, so the word's width attribute is 43.
                var right = letter.X + letter.Width;
                if (right > width)
                {
                    width = right;
                }

                var bottom = letter.Y + letter.Height;
                if (bottom > height)
                {
                    height = bottom;
                }

                // The numeric code is turned back into a character for the word text.
                sb.Append(Convert.ToChar(letter.Chr));
            }

            // The last word has no separator after it, so it is written here if it has any text.
            if (sb.Length > 0)
            {
                var lastWordElement = new XElement("word", RepairCommonWordErrors(sb.ToString()));
                lastWordElement.Add(new XAttribute("x", x));
                lastWordElement.Add(new XAttribute("y", height));
                lastWordElement.Add(new XAttribute("width", width - x));
                lastWordElement.Add(new XAttribute("height", height - y));
                data.Add(lastWordElement);
            }

            return data;
        }

        /// <summary>
        /// Replaces each degree sign with a zero, or with a lowercase o when the previous character
        /// is an ASCII letter and neither neighbour is a digit.
        /// </summary>
        private string RepairCommonWordErrors(string word)
        {
            var sb = new StringBuilder(word);
            for (var i = 0; i < sb.Length; ++i)
            {
                var letter = sb[i];
                // At the start of a word there is no previous character, so it counts as numeric;
                // for example a word starting with a degree sign becomes 0.
                var previousIsNumber = true;

                if (i > 0)
                {
                    if (IsNumeric(sb[i - 1]))
                    {
                        previousIsNumber = true;
                    }
                    else
                    {
                        previousIsNumber = false;
                    }
                }

                // At the end of a word there is no next character, so it takes the previous
                // character's result; for example 25° becomes 250 and Ab° becomes Abo.
                var nextIsNumber = previousIsNumber;

                if (i + 1 < sb.Length)
                {
                    if (IsNumeric(sb[i + 1]))
                    {
                        nextIsNumber = true;
                    }
                    else
                    {
                        nextIsNumber = false;
                    }
                }

                var previousIsAlpha = false;
                if (i > 0)
                {
                    if (IsAlpha(sb[i - 1]))
                    {
                        previousIsAlpha = true;
                    }
                    else
                    {
                        previousIsAlpha = false;
                    }

                }

                //  convert degrees symbol
                if (letter == '°')
                {
                    // A digit on either side always gives zero, even when the previous character
                    // is a letter, as in b°5.
                    if (previousIsNumber || nextIsNumber)
                    {
                        sb[i] = '0'; // zero
                    }
                    else if (previousIsAlpha)
                    {
                        sb[i] = 'o';
                    }
                    else
                    {
                        sb[i] = '0';
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// True only for the ASCII digits 0 to 9.
        /// </summary>
        private bool IsNumeric(char letter)
        {
            if (letter < '0')
            {
                return false;
            }

            if (letter > '9')
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only for ASCII A to Z and a to z; the characters between Z and a are excluded.
        /// </summary>
        private bool IsAlpha(char letter)
        {
            if (letter < 'A')
            {
                return false;
            }

            if (letter > 'Z' && letter < 'a')
            {
                return false;
            }

            if (letter > 'z')
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Joins the letters of the left and right crops into one letters element carrying the
        /// given rotation. Both inputs are already in page coordinates, because the right crop's X
        /// offset was added when its letters were created.
        /// </summary>
        private XElement MergeResults(double angle, XElement first, XElement second, int splitThreshold)
        {
            XElement data = GetEmptyOcrData();
            // The rotation is added before the letters, so it comes first in the merged XML.
            data.Add(new XElement("rotation", angle));

            var firstLetters = new List<DravobexOcrLetter>();
            foreach (XElement letterElement in first.Descendants("letter"))
            {
                firstLetters.Add(new DravobexOcrLetter(letterElement));
            }

            var secondLetters = new List<DravobexOcrLetter>();
            foreach (XElement letterElement in second.Descendants("letter"))
            {
                secondLetters.Add(new DravobexOcrLetter(letterElement));
            }

            int firstIndex = 0;
            int secondIndex = 0;
            var lastLetter = new DravobexOcrLetter(0);

            // While both lists have letters left, left letters at or past the split are dropped,
            // earlier letters are taken by IsBefore order, and a right letter that overlaps the
            // last kept letter near the split is skipped as a duplicate.
            while (firstIndex < firstLetters.Count && secondIndex < secondLetters.Count)
            {
                // Left letters at or past the split fall in the right crop, so the right crop's
                // copy of them is used instead.
                if (firstLetters[firstIndex].X >= splitThreshold)
                {
                    firstIndex++;
                }
                else if (firstLetters[firstIndex].IsBefore(secondLetters[secondIndex]))
                {
                    // lastLetter tracks the most recent letter written from either list and is
                    // used for the duplicate test.
                    data.Add(firstLetters[firstIndex].ToXml());
                    lastLetter = firstLetters[firstIndex];

                    firstIndex++;
                }
                else if (lastLetter.IsSameLine(secondLetters[secondIndex])
                    && secondLetters[secondIndex].X < splitThreshold + secondLetters[secondIndex].Width + 1
                    && lastLetter.X + lastLetter.Width > secondLetters[secondIndex].X)
                {
                    // the last letter is on the same line and touches the next letter so it's possible that
                    // there is a duplicate letter in the second set so let this one be replaced
                    secondIndex++;
                }
                else
                {
                    // Reached when the right letter comes first or is not a duplicate. Example of
                    // a skipped duplicate: with split 1000, a right letter at X 1002 width 20
                    // passes the 1021 limit, and a last letter at 995 width 12 ends at 1007, past
                    // 1002.
                    data.Add(secondLetters[secondIndex].ToXml());
                    lastLetter = secondLetters[secondIndex];

                    secondIndex++;
                }
            }

            // Once one list runs out, the rest of the other list is added unchanged.
            while (firstIndex < firstLetters.Count)
            {
                data.Add(firstLetters[firstIndex].ToXml());
                firstIndex++;
            }

            while (secondIndex < secondLetters.Count)
            {
                data.Add(secondLetters[secondIndex].ToXml());
                secondIndex++;
            }

            return data;
        }

        /// <summary>
        /// Collects letters whose boxes touch or overlap the given pixel rectangle; the edges are
        /// inclusive.
        /// </summary>
        private XElement GetZoneLetters(XElement ocrXml, int x1, int y1, int width, int height)
        {
            XElement data = GetEmptyOcrData();
            var x2 = x1 + width;
            var y2 = y1 + height;

            foreach (XElement letterElement in ocrXml.Descendants("letter"))
            {
                var letter = new DravobexOcrLetter(letterElement);
                if (letter.X + letter.Width >= x1 && letter.X <= x2 && letter.Y + letter.Height >= y1 && letter.Y <= y2)
                {
                    // The letter already has a parent, so adding it here copies it and leaves
                    // ocrXml unchanged.
                    data.Add(letterElement);
                }
            }

            return data;
        }

        /// <summary>
        /// Owns a temporary file path and deletes the file on Dispose or, if Dispose is never
        /// called, when the object is finalised.
        /// </summary>
        private sealed class TempFile : IDisposable
        {
            private string path;

            /// <summary>
            /// GetTempFileName creates an empty file, so the path exists before anything is written
            /// to it.
            /// </summary>
            public TempFile()
                : this(System.IO.Path.GetTempFileName())
            {
            }

            public TempFile(string path)
            {
                if (string.IsNullOrEmpty(path))
                {
                    throw new ArgumentNullException("path");
                }

                this.path = path;
            }

            /// <summary>
            /// Throws ObjectDisposedException once the file has been deleted, so a stale path is
            /// never handed out.
            /// </summary>
            public string Path
            {
                get
                {
                    if (path == null)
                    {
                        throw new ObjectDisposedException(GetType().Name);
                    }

                    return path;
                }
            }

            ~TempFile()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
            }

            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // No managed resources to release. Suppress finalisation so an explicit disposal does not wait for the
                    // finalizer queue before cleanup happens.
                    GC.SuppressFinalize(this);
                }

                // Setting path to null makes a second Dispose do nothing.
                if (path != null)
                {
                    try
                    {
                        // Delete failures are ignored, so cleanup never replaces an exception
                        // already being thrown.
                        File.Delete(path);
                    }
                    catch
                    {
                    }

                    path = null;
                }
            }
        }

        #region IOcrPluginInterface Members

        /// <summary>
        /// The explicit interface member forwards to the GetEmptyOcrData visible to this class, and
        /// several methods here use that result as the root of their letter XML.
        /// </summary>
        XElement IOcrPluginInterface.GetEmptyOcrData()
        {
            return GetEmptyOcrData();
        }

        #endregion IOcrPluginInterface Members
    }
}
