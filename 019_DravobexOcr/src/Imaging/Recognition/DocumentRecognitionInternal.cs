/*
 * Runs OCR text, barcode and page-orientation extraction over OcrInput items and repackages the
 * engine output as DocumentRecognition documents. Text extraction reads each input with a fresh
 * IronTesseract engine and turns every result page into a Page holding one TextBlockInformation
 * per paragraph. Barcode extraction first reads barcodes with IronOCR, then rescans the same image
 * with a table of GdPicture readers and merges both lists per page, dropping IronOCR entries whose
 * rectangle matches a GdPicture one. Layout-file creation combines the text, the barcode pages,
 * hOCR, JSON and searchable-PDF output into one MemoryBackedReadOnlyLayoutFile saved to disk.
 * Orientation asks GdPicture OCR first and falls back to a Tesseract OSD read plus a line-shape
 * heuristic.
 */
using Dravobex.Ocr.ExtensionMethods;
using GdPicture14;
using IronOcr;
using IronSoftware.Drawing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace Dravobex.Ocr.Imaging.Recognition
{
    /// <summary>
    /// Holds only static members that get their inputs, engines and settings as parameters, so
    /// calls share no state apart from what a passed engine carries.
    /// </summary>
    internal class DocumentRecognitionInternal
    {
        #region Ctor
        /// <summary>
        /// Private, so the class is not created from outside; IronOcrUtil.Init runs only when an
        /// instance is built.
        /// </summary>
        private DocumentRecognitionInternal()
        {
            IronOcrUtil.Init();
        }
        #endregion Ctor

        #region Internal use methods
        /// <summary>
        /// INTERNAL USE ONLY.  DO NOT CALL.
        /// </summary>
        /// <param name="ocrInputs"></param>
        /// <param name="correctSkew"></param>
        /// <returns>The results of the text extraction operation(s).</returns>
        public static DocumentRecognition.Document[] ExtractText_InternalUseOnly(OcrInput[] ocrInputs,
            bool correctSkew)
        {
            // Searchable PDF and hOCR rendering are switched off because only the recognized text
            // and its locations are used here.
            var tesseractEngine = IronOcrUtil.GetNewTesseractEngine(new TesseractConfiguration()
            {
                RenderSearchablePdf = false,
                RenderHocr = false,
            });
            // One Document per input, in the same order as ocrInputs, so callers can match results
            // by index.
            var results = new List<DocumentRecognition.Document>(ocrInputs.Length);
            foreach (var ocrInput in ocrInputs)
            {
                // The cast builds the IronOCR input from the project's OcrInput; the using
                // declaration disposes it at the end of each iteration, after the read.
                using var ironOcrInput = (IronOcr.OcrInput)ocrInput;
                var ocrResult = tesseractEngine.Read(ironOcrInput);
                var document = ConvertOcrResultToDocument(ocrResult);
                results.Add(document);
            }
            return results.ToArray();
        }
        /// <summary>
        /// Walks the result page by page, so Document.Pages[n] corresponds to ocrResult.Pages[n].
        /// </summary>
        private static DocumentRecognition.Document ConvertOcrResultToDocument(OcrResult ocrResult)
        {
            var pages = ocrResult.Pages;
            var tbisGrouped = new List<DocumentRecognition.TextBlockInformation[]>(pages.Length);
            foreach (var page in pages)
            {
                var tbis = GetTBIFromOcrResultPage(page);
                tbisGrouped.Add(tbis);
            }
            // Each per-page array becomes one Page; a page with no paragraphs still yields a Page
            // with an empty block array.
            return new DocumentRecognition.Document(tbisGrouped
                .Select(x => new DocumentRecognition.Page(x.ToArray()))
                .ToArray());
        }
        /// <summary>
        /// Produces one text block per paragraph, in the order IronOCR lists them, carrying the
        /// paragraph's bounding box, its text and the mean character confidence.
        /// </summary>
        private static DocumentRecognition.TextBlockInformation[] GetTBIFromOcrResultPage(OcrResult.Page ocrResultPage)
        {
            var ocrParagraphs = ocrResultPage.Paragraphs;
            var tbis = new List<DocumentRecognition.TextBlockInformation>(ocrParagraphs.Length);
            foreach (var ocrParagraph in ocrParagraphs)
            {
                // The paragraph location is converted to a Rect; the block is typed as text with
                // simple-text marking and 0 as the last constructor argument.
                var tbi = new DocumentRecognition.TextBlockInformation(ocrParagraph.Location.ToRect(),
                    IndexFieldTypeType.Text, FieldMarkingTypeEnum.FMT_SimpleText, 0)
                {
                    RecognizedText = GetTextAndMetadataFromParagraph(ocrParagraph, out double confidence),
                    ConfidenceScoringPercentage = (float)confidence
                };
                tbis.Add(tbi);
            }
            return tbis.ToArray();
        }

        /// <summary>
        /// INTERNAL USE ONLY.  DO NOT CALL.
        /// </summary>
        /// <param name="ocrInput"></param>
        /// <param name="correctSkew"></param>
        /// <param name="barcodeType"></param>
        /// <returns>The results of the barcode extraction operation.</returns>
        public static DocumentRecognition.Document ExtractBarcodes_InternalUseOnly(OcrInput ocrInput,
            bool correctSkew, BarcodeTypeAgnosticType barcodeType)
        {
            // Same rendering settings as text extraction; ExtractBarcodesInternal switches
            // ReadBarCodes on for this engine before reading.
            var tesseractEngine = IronOcrUtil.GetNewTesseractEngine(new TesseractConfiguration()
            {
                RenderSearchablePdf = false,
                RenderHocr = false,
            });
            // Wraps the single input and type in one-element arrays so the batch path does the
            // work, then unwraps its only Document.
            var doc = ExtractBarcodesInternal(new OcrInput[] { ocrInput }, correctSkew,
                new BarcodeTypeAgnosticType[] { barcodeType }, tesseractEngine);
            return doc[0];
        }
        /// <summary>
        /// INTERNAL USE ONLY.  DO NOT CALL.
        /// </summary>
        /// <param name="ocrInputs"></param>
        /// <param name="correctSkew"></param>
        /// <param name="barcodeTypes"></param>
        /// <returns>The results of the barcode extraction operation(s).</returns>
        public static DocumentRecognition.Document[] ExtractBarcodes_InternalUseOnly(OcrInput[] ocrInputs,
            bool correctSkew, BarcodeTypeAgnosticType[] barcodeTypes)
        {
            // A new engine per batch; its Configuration is changed by ExtractBarcodesInternal
            // during the run.
            var tesseractEngine = IronOcrUtil.GetNewTesseractEngine(new TesseractConfiguration()
            {
                RenderSearchablePdf = false,
                RenderHocr = false,
            });
            var doc = ExtractBarcodesInternal(ocrInputs, correctSkew, barcodeTypes, tesseractEngine);
            return doc;
        }
        /// <summary>
        /// For each input, reads barcodes with IronOCR, then scans the same image with GdPicture
        /// and merges the two, yielding one Document whose pages hold only barcode blocks. Inputs
        /// are handled in order, and each IronOCR input is disposed in the finally block even when
        /// a step throws; such an exception then leaves this method.
        /// </summary>
        private static DocumentRecognition.Document[] ExtractBarcodesInternal(OcrInput[] ocrInputs,
            bool correctSkew, BarcodeTypeAgnosticType[] barcodeTypes, IronOcr.IronTesseract engine)
        {
            // autoDetect is true only when barcodeTypes has entries; then barcodeTypes[i] is used
            // for input i, so the array needs at least as many entries as ocrInputs. A null or
            // empty array makes every input use BT_Autodetect.
            bool autoDetect = barcodeTypes != null && barcodeTypes.Length > 0;
            int count = ocrInputs.Length;
            var ret = new List<DocumentRecognition.Document>(count);
            for (int i = 0; i < count; i++)
            {
                var ocrInput = ocrInputs[i];
                // Declared outside the try so the finally block can dispose whatever was created
                // before a failure.
                IronOcr.OcrInput ironOcrInput = null;
                try
                {
                    ironOcrInput = (IronOcr.OcrInput)ocrInput;
                    var useBarcodeType = (BarcodeTypeAgnosticType)(autoDetect ? barcodeTypes[i]
                        : BarcodeTypeAgnosticType.BT_Autodetect);
                    // Capture IronOCR barcode results.
                    var retIronOcrByPage = new List<List<DocumentRecognition.BarcodeBlockInformation>>();
                    // With BT_Autodetect every format found by either engine is kept; otherwise
                    // only the requested one.
                    bool isAutoDetect = useBarcodeType == BarcodeTypeAgnosticType.BT_Autodetect;
                    // The first page's ContentArea, when set, marks the region that was read;
                    // barcode locations come back relative to it and are shifted by its X and Y
                    // below.
                    var regionRect = ironOcrInput.GetPages().First().ContentArea;
                    bool hasRegionRect = regionRect != null; // Else `regionRect` == null.
                    // see: https://ironsoftware.com/csharp/ocr/object-reference/#tesseractconfiguration
                    engine.Configuration.ReadBarCodes = true;
                    // ReadBarCodes is set on the passed engine just before the read so found
                    // barcodes appear in each result page's Barcodes.
                    var ocrResult = engine.Read(ironOcrInput);
                    // The requested type is mapped once to IronOCR's format so each found barcode
                    // can be compared against it.
                    var barcodeFormat = BarcodeTypeAgnostic.ToIronOcr(useBarcodeType);
                    foreach (var page in ocrResult.Pages)
                    {
                        // One list per IronOCR result page, added even when empty, so index n of
                        // retIronOcrByPage stays aligned with page n for the merge.
                        var retIronOcrPage = new List<DocumentRecognition.BarcodeBlockInformation>(ocrResult.Pages.Length / 2);
                        foreach (var barcode in page.Barcodes)
                        {
                            // A barcode is kept when every format is wanted or its format equals
                            // the requested one; entries with null or empty text are skipped.
                            if (isAutoDetect || barcode.Format == barcodeFormat)
                            {
                                if (!string.IsNullOrEmpty(barcode.Text))
                                {
                                    var rect = barcode.Location.ToRect();
                                    // Example: a barcode at (10, 20) inside a content area at
                                    // (100, 200) becomes (110, 220) in page coordinates.
                                    if (hasRegionRect)
                                        rect.Offset(regionRect.X, regionRect.Y);
                                    var detectedType = BarcodeTypeAgnostic.FromIronOcr(barcode.Format);
                                    // The same shifted rectangle is stored both as the block
                                    // rectangle and as ActualRectangle, which the merge step
                                    // compares.
                                    retIronOcrPage.Add(new DocumentRecognition.BarcodeBlockInformation(
                                        rect, detectedType)
                                    {
                                        RecognizedText = barcode.Text,
                                        ActualRectangle = rect
                                    });
                                }
                            }
                        }
                        retIronOcrByPage.Add(retIronOcrPage);
                    }
                    // Capture GdPicture barcode results and supplement them to the IronOCR results.
                    TempFile tmpFile = null;
                    try
                    {
                        string imgPath;
                        // GdPicture loads from a path, so in-memory bytes are first written to a
                        // temporary file; otherwise the input's first file path is used.
                        if (ocrInput.Bytes != null)
                        {
                            tmpFile = new TempFile();
                            imgPath = tmpFile.Path;
                            System.IO.File.WriteAllBytes(imgPath, ocrInput.Bytes);
                        }
                        else
                        {
                            imgPath = ocrInput.FilePaths[0];
                        }
                        // The GdPicture results are merged into retIronOcrByPage in place, so the
                        // lists built above become the final barcode pages.
                        SupplementIronOcrBarcodeResultsUsingGdPicture(imgPath,
                            useBarcodeType, retIronOcrByPage, isAutoDetect, regionRect);
                    }
                    finally
                    {
                        // The temporary file is disposed only after GdPicture has finished reading
                        // it.
                        tmpFile?.Dispose();
                    }
                    // Build results.
                    var pages = retIronOcrByPage
                        .Select(x => new DocumentRecognition.Page(barcodes: x.ToArray()))
                        .ToArray();
                    // Pages come from the merged lists, so the Document has one page per IronOCR
                    // result page.
                    var doc = new DocumentRecognition.Document(pages);
                    ret.Add(doc);
                }
                finally
                {
                    ironOcrInput?.Dispose();
                }
            }
            return ret.ToArray();
        }
        /// <summary>
        /// Loads the image with GdPicture, limits scanning to the region when one is given, runs
        /// each applicable reader and collects one list per counted page, then merges those lists
        /// into retIronOcrByPage. When both engines found barcodes on a page, IronOCR entries whose
        /// rectangle matches a GdPicture rectangle are removed, and all GdPicture entries are
        /// appended. Any exception is passed to Configuration.ExceptionLogger rather than thrown,
        /// so the caller still builds its Document from whatever the lists hold.
        /// </summary>
        private static void SupplementIronOcrBarcodeResultsUsingGdPicture(string imagePath,
            BarcodeTypeAgnosticType barcodeType, List<List<DocumentRecognition.BarcodeBlockInformation>> retIronOcrByPage,
            bool isAutoDetect, Rectangle regionRect)
        {
            var retGdPByPage = new List<List<DocumentRecognition.BarcodeBlockInformation>>();
            bool regionSpecified = regionRect != null; // Else `regionRect` == null.
            Rectangle regionRectValue = regionSpecified ? regionRect : null;
            int pageCount = -1;
            try
            {
                GdPicture.UseImaging(gdpi =>
                {
                    // The returned image id is what every reader scans below.
                    int imageId = gdpi.CreateGdPictureImageFromFile(imagePath, true);
                    pageCount = gdpi.GetPageCount(imageId);
                    if (regionSpecified)
                    {
                        // Restricts GdPicture scanning to the same region the IronOCR input used;
                        // found coordinates are relative to it and shifted below.
                        gdpi.SetROI(regionRectValue.X, regionRectValue.Y, regionRectValue.Width, regionRectValue.Height);
                    }
                    // Built once per image; each entry wraps one GdPicture reader family behind
                    // the same set of delegates.
                    var readers = GetGdPictureBarcodeReaders(gdpi);
                    for (int pageNum = 0; pageNum < pageCount; pageNum++)
                    {
                        var retGdPPage = new List<DocumentRecognition.BarcodeBlockInformation>();
                        foreach (var reader in readers)
                        {
                            BarcodeTypeAgnosticType handledType = reader.HandledBarcodeTypes;
                            // A reader applies when every bit of the requested type lies within
                            // its handled types. Example: BT_EAN13 matches the 1D reader, whose
                            // flags include BT_EAN13, and BT_QRCode matches both the QR and Micro
                            // QR readers.
                            if (isAutoDetect || (barcodeType & handledType) == barcodeType)
                            {
                                // The second argument is passed on as the expected count to the
                                // reader's scan call; the patch reader ignores it.
                                if (reader.DoScan(imageId, 1) == GdPictureStatus.OK)
                                {
                                    var codeCount = reader.GetBarcodeCount();
                                    // GdPicture barcode indexes are 1-based, so the loop runs from
                                    // 1 to the count inclusive.
                                    for (int i = 1; i <= codeCount; i++)
                                    {
                                        var x = reader.GetBarcodeX1(i);
                                        var y = reader.GetBarcodeY1(i);
                                        // The box spans from corner 1 across to corner 2 and down
                                        // to corner 4. Example: X1 = 10, Y1 = 20, X2 = 110, Y4 =
                                        // 70 gives Rect(10, 20, 100, 50).
                                        var rect = new Rect(
                                            x,
                                            y,
                                            reader.GetBarcodeX2(i) - x,
                                            reader.GetBarcodeY4(i) - y);
                                        // The 2D readers report their fixed type; the 1D reader
                                        // maps GdPicture's detected type for each barcode.
                                        var type = reader.BarcodeTypeGetter(i);
                                        if (regionSpecified)
                                        {
                                            rect.Offset(regionRectValue.X, regionRectValue.Y);
                                        }
                                        retGdPPage.Add(new DocumentRecognition.BarcodeBlockInformation(rect, type)
                                        {
                                            RecognizedText = reader.GetBarcodeValue(i),
                                            ActualRectangle = rect
                                        });
                                    }
                                }
                                // Clears the reader's results after each applicable reader so the
                                // next scan starts empty.
                                reader.Clear();
                            }
                        }
                        // Added even when empty to keep one list per page index for the merge.
                        retGdPByPage.Add(retGdPPage);
                    }
                    // Removes the region limit so later use of the imaging instance reads the
                    // whole image.
                    gdpi.ResetROI();
                });
                // Merge the results into one final result.
                for (int i = 0; i < pageCount; i++)
                {
                    // Index i addresses both lists, so retIronOcrByPage needs at least pageCount
                    // entries; otherwise the exception is logged by the catch below.
                    var retIrPage = retIronOcrByPage[i];
                    var retGdPPage = retGdPByPage[i];
                    // If IronOCR has any results, start by taking them, then look for more, supplemental data in
                    // GdPicture results.
                    if (retIrPage.Count >= 1 && retGdPPage.Count >= 1)
                    {
                        // Deduplication runs only when both engines found something on the page;
                        // otherwise the GdPicture entries are simply appended. GdPicture entries
                        // are walked from last to first and each is compared against every IronOCR
                        // entry.
                        for (int gdp = retGdPPage.Count - 1; gdp >= 0; gdp--)
                        {
                            var gdpR = retGdPPage[gdp].ActualRectangle;
                            for (int ir = 0; ir < retIrPage.Count; ir++)
                            {
                                var irR = retIrPage[ir].ActualRectangle;
                                // When GdPicture gets the same barcode as IronOCR, IronOCR supplies a 90% rectangle
                                // slightly different than GdPicture's.
                                if (gdpR.IsSimilarEnoughToBeConsideredEqual(irR, 0.9F))
                                {
                                    // The IronOCR entry is dropped and the GdPicture one, appended
                                    // below, takes its place.
                                    retIrPage.RemoveAt(ir);
                                }
                                // Second test, for an IronOCR rectangle that wholly encloses the
                                // GdPicture one.
                                if (irR.Contains(gdpR)) // Never occurs (yet) from what I've seen.
                                {
                                    // Calculate the two number ratios.
                                    var irW_gdpW = irR.Width / gdpR.Width;
                                    // Both ratios must be within 0.01 of 1.25. Example: a
                                    // GdPicture box of 80 x 40 inside an IronOCR box of 100 x 50
                                    // gives 1.25 and 1.25.
                                    var irH_gdpH = irR.Height / gdpR.Height;
                                    if (System.Math.Abs(irW_gdpW - 1.25D) <= 0.01 &&
                                        System.Math.Abs(irH_gdpH - 1.25D) <= 0.01)
                                    {
                                        // Calculate what IronOCR's bounding rectangle should be if it were 90%
                                        // (i.e. centered extra 5% on all 4 sides) and compare it with what it is and
                                        // favor GdPictures's slightly larger rectangle if they're otherwise the same.
                                        var irNinetyPct = new Rect(gdpR.TopLeft, gdpR.BottomRight);
                                        // Half the size gap goes on each side; in the example w =
                                        // (100 - 80) / 2 = 10 and h = 5, so inflating the
                                        // GdPicture box gives 100 x 50 around the same centre.
                                        var w = (irR.Width - gdpR.Width) / 2D;
                                        var h = (irR.Height - gdpR.Height) / 2D;
                                        irNinetyPct.Inflate(w, h);
                                        // If the inflated GdPicture box matches the IronOCR box at
                                        // the 0.9 level, the IronOCR entry is removed in favour of
                                        // GdPicture's.
                                        if (irR.IsSimilarEnoughToBeConsideredEqual(irNinetyPct, 0.9F))
                                        {
                                            retIrPage.RemoveAt(ir); // Because GdPicture.
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // All GdPicture entries for the page are appended after the IronOCR entries
                    // that remain.
                    retIrPage.AddRange(retGdPPage);
                }
            }
            catch (Exception ex)
            {
                // Failures are wrapped and logged, so barcode extraction still returns with
                // whatever the page lists hold.
                Configuration.ExceptionLogger(new OperationFailedException(
                    "Error getting barcode(s) with GdPicture.", ex));
            }
        }
        /// <summary>
        /// INTERNAL USE ONLY.  DO NOT CALL.
        /// </summary>
        /// <param name="ocrInputs"></param>
        /// <param name="correctSkew"></param>
        /// <param name="layoutFilePaths"></param>
        /// <param name="config"></param>
        /// <param name="results"></param>
        /// <returns>True, if successful; otherwise, false.</returns>
        public static bool CreateLayoutFiles_InternalUseOnly(OcrInput[] ocrInputs, bool correctSkew,
            string[] layoutFilePaths, TesseractConfiguration config,
            out CrossProcess.CreateLayoutFilesResultCollection results)
        {
            // When no config is given, everything is rendered and read: searchable PDF, hOCR,
            // barcodes and data tables.
            config = config ?? new TesseractConfiguration()
            {
                RenderSearchablePdf = true,
                RenderHocr = true,
                ReadBarCodes = true,
                ReadDataTables = true,
            };
            // One engine serves every input in the batch.
            var engine = IronOcrUtil.GetNewTesseractEngine(config);
            int count = ocrInputs.Length;
            var resultsList = new List<CrossProcess.CreateLayoutFilesResult>();
            for (int i = 0; i < count; i++)
            {
                var ocrInput = ocrInputs[i];
                // layoutFilePaths is indexed with the same i, so it needs at least as many entries
                // as ocrInputs; a null entry makes the layout go to a new temporary file.
                var layoutFilePath = layoutFilePaths[i];
                bool success;
                string errMsg;
                // Byte-based inputs go through a wrapper that writes the bytes to a temporary file
                // for the duration of the call.
                if (ocrInput.Bytes != null)
                {
                    // The getter defers the cast so the IronOCR input is created, and disposed,
                    // inside the inner method.
                    success = CreateLayoutFilesFromBytesInternal(ocrInput, () =>
                        (IronOcr.OcrInput)ocrInput, correctSkew, ref layoutFilePath, engine, out errMsg);
                }
                else
                {
                    success = CreateLayoutFilesInternal(ocrInput, () => (IronOcr.OcrInput)ocrInput, correctSkew,
                        ref layoutFilePath, engine, out errMsg);
                }
                // The layout path is recorded only for successful items; a failed item keeps its
                // error text instead.
                resultsList.Add(new CrossProcess.CreateLayoutFilesResult(success, errMsg,
                    success ? layoutFilePath : null));
            }
            results = CrossProcess.CreateLayoutFilesResultCollection.FromCreateLayoutFilesResults(resultsList.ToArray());
            // Overall success comes from the collection built from the per-item results.
            return results.Success;
        }
        /// <summary>
        /// Writes ocrInput.Bytes to a temporary file, runs CreateLayoutFilesInternal and deletes
        /// the file when the using scope ends.
        /// </summary>
        private static bool CreateLayoutFilesFromBytesInternal(OcrInput ocrInput,
            Func<IronOcr.OcrInput> ironOcrInputGetter, bool correctSkew,
            ref string layoutFilePath, IronOcr.IronTesseract engine, out string errorMessage)
        {
            using var tempFile = new TempFile();
            File.WriteAllBytes(tempFile.Path, ocrInput.Bytes);
            return CreateLayoutFilesInternal(ocrInput, ironOcrInputGetter, correctSkew, ref layoutFilePath,
                engine, out errorMessage);
        }
        /// <summary>
        /// Reads the input once, renders hOCR and PDF when the engine's configuration asks for
        /// them, adds barcodes and saves everything into one layout file. On success layoutFilePath
        /// holds the file used and errorMessage is null; any exception makes it return false with
        /// the exception text.
        /// </summary>
        private static bool CreateLayoutFilesInternal(OcrInput ocrInput, Func<IronOcr.OcrInput> ironOcrInputGetter,
            bool correctSkew, ref string layoutFilePath, IronOcr.IronTesseract engine, out string errorMessage)
        {
            try
            {
                OcrResult ironOcrResult;
                // The IronOCR input is disposed right after the read; later steps use only the
                // result.
                using (var ironOcrInput = ironOcrInputGetter())
                {
                    ironOcrResult = engine.Read(ironOcrInput);
                }
                var cfg = engine.Configuration;
                // Disabled renderings are stored as an empty string and an empty byte array
                // instead of null.
                var renderHocrString = cfg.RenderHocr ? ironOcrResult.SaveAsHocrString() : "";
                var pdfBytes = cfg.RenderSearchablePdf ? ironOcrResult.SaveAsSearchablePdfBytes() : new byte[0];
                // Convert the IronOCR eXtensions to DocumentRecognition.Document for future processing.
                var doc = ConvertOcrResultToDocument(ironOcrResult);
                // The text pages decide the page count of the final document.
                int pageCount = doc.Pages.Length;
                DocumentRecognition.Document barcodes = null;
                // Barcodes come from a separate ExtractBarcodes call, which builds its own engine,
                // reads the input again and adds GdPicture results.
                if (cfg.ReadBarCodes)
                {
                    barcodes = ExtractBarcodes_InternalUseOnly(ocrInput, correctSkew,
                        BarcodeTypeAgnosticType.BT_Autodetect);
                }
                // Without barcode reading, one empty barcode page per text page keeps the per-page
                // merge below indexable.
                if (barcodes == null)
                {
                    barcodes = new DocumentRecognition.Document(Enumerable.Range(0, pageCount)
                        .Select(x => new DocumentRecognition.Page(barcodes: new DocumentRecognition.BarcodeBlockInformation[] { }))
                        .ToArray());
                }
                var pages = new List<DocumentRecognition.Page>(pageCount);
                for (int i = 0; i < pageCount; i++)
                {
                    // Text comes from the OCR pages and barcodes from barcodes.Pages[i]; fewer
                    // barcode pages than text pages throws and is reported through the catch.
                    pages.Add(new DocumentRecognition.Page(doc.Pages[i].Text, barcodes.Pages[i].Barcodes));
                }
                var docFinal = new DocumentRecognition.Document(pages.ToArray());
                // Path.GetTempFileName creates a new empty file and returns its path, used when no
                // path was supplied.
                string layoutFileUsed = layoutFilePath ?? Path.GetTempFileName();
                string jsonText = ironOcrResult.ToJson();
                // The layout file holds hOCR, the IronOCR JSON, the PDF bytes and the merged
                // Document, and is disposed after saving.
                using (var layoutFile = new MemoryBackedReadOnlyLayoutFile(renderHocrString, jsonText,
                    pdfBytes, docFinal))
                {
                    layoutFile.Save(layoutFileUsed);
                }
                // Returned through ref so the caller learns the path actually written, including a
                // generated temporary one.
                layoutFilePath = layoutFileUsed;
                errorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Only a caller-supplied path is removed here, since layoutFilePath changes only
                // after a successful save.
                if (layoutFilePath != null)
                    FileHandler.RemoveFileSafe(layoutFilePath);
                errorMessage = ex.ToString();
                return false;
            }
        }
        #endregion Internal use methods

        #region General-purpose methods
        /// <summary>
        /// Lists the GdPicture readers as delegate bundles: handled types, a type getter by index,
        /// scan, count, corner coordinates, value and clear. The scan calls use BestQuality mode,
        /// and the QR and Micro QR entries both report BT_QRCode.
        /// </summary>
        private static DocumentRecognition.GdPicture2DBarcodeReaderDelegate[] GetGdPictureBarcodeReaders(GdPictureImaging gdpi)
        {
            // The 1D entry covers many linear formats in one flag set and asks GdPicture for each
            // barcode's type; the patch-code entry returns the patch code type's name as its
            // value.
            var readers = new DocumentRecognition.GdPicture2DBarcodeReaderDelegate[]
            {
                new DocumentRecognition.GdPicture2DBarcodeReaderDelegate(BarcodeTypeAgnosticType.BT_Aztec,
                    i => BarcodeTypeAgnosticType.BT_Aztec,
                    (imageID, expectedCount) =>
                        gdpi.BarcodeAztecReaderDoScan(imageID,
                            BarcodeAztecReaderScanMode.BestQuality, expectedCount),
                    gdpi.BarcodeAztecReaderGetBarcodeCount,
                    gdpi.BarcodeAztecReaderGetBarcodeX1,
                    gdpi.BarcodeAztecReaderGetBarcodeY1,
                    gdpi.BarcodeAztecReaderGetBarcodeX2,
                    gdpi.BarcodeAztecReaderGetBarcodeY4,
                    gdpi.BarcodeAztecReaderGetBarcodeValue,
                    gdpi.BarcodeAztecReaderClear),
                new DocumentRecognition.GdPicture2DBarcodeReaderDelegate(BarcodeTypeAgnosticType.BT_DataMatrix,
                    i => BarcodeTypeAgnosticType.BT_DataMatrix,
                    (imageID, expectedCount) =>
                        gdpi.BarcodeDataMatrixReaderDoScan(imageID,
                            BarcodeDataMatrixReaderScanMode.BestQuality, expectedCount),
                    gdpi.BarcodeDataMatrixReaderGetBarcodeCount,
                    gdpi.BarcodeDataMatrixReaderGetBarcodeX1,
                    gdpi.BarcodeDataMatrixReaderGetBarcodeY1,
                    gdpi.BarcodeDataMatrixReaderGetBarcodeX2,
                    gdpi.BarcodeDataMatrixReaderGetBarcodeY4,
                    gdpi.BarcodeDataMatrixReaderGetBarcodeValue,
                    gdpi.BarcodeDataMatrixReaderClear),
                new DocumentRecognition.GdPicture2DBarcodeReaderDelegate(BarcodeTypeAgnosticType.BT_QRCode,
                    i => BarcodeTypeAgnosticType.BT_QRCode,
                    (imageID, expectedCount) =>
                        gdpi.BarcodeQRReaderDoScan(imageID, BarcodeQRReaderScanMode.BestQuality, expectedCount),
                    gdpi.BarcodeQRReaderGetBarcodeCount,
                    gdpi.BarcodeQRReaderGetBarcodeX1,
                    gdpi.BarcodeQRReaderGetBarcodeY1,
                    gdpi.BarcodeQRReaderGetBarcodeX2,
                    gdpi.BarcodeQRReaderGetBarcodeY4,
                    gdpi.BarcodeQRReaderGetBarcodeValue,
                    gdpi.BarcodeQRReaderClear),
                new DocumentRecognition.GdPicture2DBarcodeReaderDelegate(BarcodeTypeAgnosticType.BT_QRCode,
                    i => BarcodeTypeAgnosticType.BT_QRCode,
                    (imageID, expectedCount) =>
                        gdpi.BarcodeMicroQRReaderDoScan(imageID, BarcodeQRReaderScanMode.BestQuality,
                            expectedCount),
                    gdpi.BarcodeMicroQRReaderGetBarcodeCount,
                    gdpi.BarcodeMicroQRReaderGetBarcodeX1,
                    gdpi.BarcodeMicroQRReaderGetBarcodeY1,
                    gdpi.BarcodeMicroQRReaderGetBarcodeX2,
                    gdpi.BarcodeMicroQRReaderGetBarcodeY4,
                    gdpi.BarcodeMicroQRReaderGetBarcodeValue,
                    gdpi.BarcodeMicroQRReaderClear),
                new DocumentRecognition.GdPicture2DBarcodeReaderDelegate(BarcodeTypeAgnosticType.BT_PDF417,
                    i => BarcodeTypeAgnosticType.BT_PDF417,
                    (imageID, expectedCount) =>
                        gdpi.BarcodePDF417ReaderDoScan(imageID, BarcodePDF417ReaderScanMode.BestQuality,
                            expectedCount),
                    gdpi.BarcodePDF417ReaderGetBarcodeCount,
                    gdpi.BarcodePDF417ReaderGetBarcodeX1,
                    gdpi.BarcodePDF417ReaderGetBarcodeY1,
                    gdpi.BarcodePDF417ReaderGetBarcodeX2,
                    gdpi.BarcodePDF417ReaderGetBarcodeY4,
                    gdpi.BarcodePDF417ReaderGetBarcodeValue,
                    gdpi.BarcodePDF417ReaderClear),
                new DocumentRecognition.GdPicture2DBarcodeReaderDelegate(BarcodeTypeAgnosticType.BT_Code39
                    | BarcodeTypeAgnosticType.BT_Interleaved25 | BarcodeTypeAgnosticType.BT_EAN13
                    | BarcodeTypeAgnosticType.BT_Code128 | BarcodeTypeAgnosticType.BT_EAN8
                    | BarcodeTypeAgnosticType.BT_Check_Codabar | BarcodeTypeAgnosticType.BT_UPCA
                    | BarcodeTypeAgnosticType.BT_UPCE | BarcodeTypeAgnosticType.BT_Industrial25
                    | BarcodeTypeAgnosticType.BT_IATA25 | BarcodeTypeAgnosticType.BT_Matrix25
                    | BarcodeTypeAgnosticType.BT_Code93 | BarcodeTypeAgnosticType.BT_Inverted25,
                    i => BarcodeTypeAgnostic.FromGdPicture(
                        gdpi.Barcode1DReaderGetBarcodeType(i)),
                    (imageID, expectedCount) =>
                        gdpi.Barcode1DReaderDoScan(imageID, Barcode1DReaderScanMode.BestQuality,
                            Barcode1DReaderType.Barcode1DReaderNone, false, expectedCount),
                    gdpi.Barcode1DReaderGetBarcodeCount,
                    gdpi.Barcode1DReaderGetBarcodeX1,
                    gdpi.Barcode1DReaderGetBarcodeY1,
                    gdpi.Barcode1DReaderGetBarcodeX2,
                    gdpi.Barcode1DReaderGetBarcodeY4,
                    gdpi.Barcode1DReaderGetBarcodeValue,
                    gdpi.Barcode1DReaderClear),
                new DocumentRecognition.GdPicture2DBarcodeReaderDelegate(BarcodeTypeAgnosticType.BT_Patch,
                    i => BarcodeTypeAgnosticType.BT_Patch,
                    (imageID, expectedCount) => gdpi.PatchCodeReaderDoScan(imageID),
                    gdpi.PatchCodeReaderGetCodeCount,
                    gdpi.PatchCodeReaderGetCodeX1,
                    gdpi.PatchCodeReaderGetCodeY1,
                    gdpi.PatchCodeReaderGetCodeX2,
                    gdpi.PatchCodeReaderGetCodeY4,
                    i => gdpi.PatchCodeReaderGetCodeType(i).ToString(),
                    gdpi.Barcode1DReaderClear),
            };
            return readers;
        }
        #endregion General-purpose methods

        /// <summary>
        /// INTERNAL USE ONLY.  DO NOT CALL.
        /// </summary>
        /// <param name="ocrInputs"></param>
        /// <returns>The results of the GetImageOrientation operation(s).</returns>
        public static CrossProcess.GetImageOrientationResult[] GetImageOrientation_InternalUseOnly(
            OcrInput[] ocrInputs)
        {
            // One result per input in input order; failures carry the error message and a null
            // document.
            var results = new List<CrossProcess.GetImageOrientationResult>(ocrInputs.Length);
            foreach (var ocrInput in ocrInputs)
            {
                if (GetImageOrientationSingle_InternalUseOnly(ocrInput, out DocumentRecognition.OrientationDocument doc,
                    out string errMsg))
                {
                    results.Add(new CrossProcess.GetImageOrientationResult(true, (string)null, doc));
                }
                else
                {
                    results.Add(new CrossProcess.GetImageOrientationResult(false, errMsg,
                        (DocumentRecognition.OrientationDocument)null));
                }
            }
            return results.ToArray();
        }
        /// <summary>
        /// Tries GdPicture's orientation detection first; only when it yields no value does it fall
        /// back to a Tesseract read in SparseTextOsd mode. A GdPicture result is reported as one
        /// page with confidence 100.
        /// </summary>
        private static bool GetImageOrientationSingle_InternalUseOnly(OcrInput ocrInput,
            out DocumentRecognition.OrientationDocument doc, out string errorMessage)
        {
            int? rotation = GdPicture.UseOcr(gdpOcr =>
            {
                // The OCR engine needs its resource folder and the OSD language loaded before
                // orientation detection.
                gdpOcr.ResourceFolder = Session.GdPictureOcrWorkingFolderPath;
                gdpOcr.AddLanguage(OCRLanguage.LanguageOSD);
                return GdPicture.UseImaging(gdpI =>
                {
                    // 0 means no image was created, so the finally block releases only a real
                    // image.
                    int imageId = 0;
                    try
                    {
                        // Loads from the first file path when there are no bytes, else from the
                        // bytes in memory.
                        if (ocrInput.Bytes == null)
                        {
                            imageId = gdpI.CreateGdPictureImageFromFile(ocrInput.FilePaths[0]);
                        }
                        else
                        {
                            imageId = gdpI.CreateGdPictureImageFromByteArray(ocrInput.Bytes);
                        }
                        // Each GdPicture step is checked by status; any failed step leads to null,
                        // which triggers the Tesseract fallback.
                        if (gdpI.GetStat() == GdPictureStatus.OK)
                        {
                            if (gdpOcr.SetImage(imageId) == GdPictureStatus.OK)
                            {
                                // *SIGH* stupid properties.  I have to call an undocumented "SetImage" to make the
                                // visible "OCR.Image" property actually *get* set...
                                var rot = gdpOcr.GetOrientation();
                                // GetOrientation's value is kept only if the status after it is
                                // OK.
                                if (gdpOcr.GetStat() == GdPictureStatus.OK)
                                {
                                    return rot;
                                }
                            }
                        }
                        return (int?)null;
                    }
                    finally
                    {
                        // Releases the image on every path out of the callback, including
                        // exceptions.
                        if (imageId != 0)
                        {
                            gdpI.ReleaseGdPictureImage(imageId);
                        }
                    }
                });
            });
            if (rotation != null)
            {
                doc = new DocumentRecognition.OrientationDocument(new DocumentRecognition.OrientationPage[]
                {
                    new DocumentRecognition.OrientationPage(((int)rotation), 100F)
                });
                errorMessage = null;
                return true;
            }
            else
            {
                // SparseTextOsd makes Tesseract detect orientation along with reading sparse text.
                var engine = IronOcrUtil.GetNewTesseractEngine(new TesseractConfiguration()
                {
                    PageSegmentationMode = TesseractPageSegmentationMode.SparseTextOsd,
                    RenderSearchablePdf = false,
                    RenderHocr = false,
                });
                return GetImageOrientationInternal(ocrInput, engine, out doc, out errorMessage);
            }
        }
        /// <summary>
        /// Reads the input with the OSD engine and uses the first page's Rotation when it is
        /// nonzero. When Rotation is 0, a heuristic on line shapes and the first character's size
        /// picks 0, 90, 180 or 270. Returns false only when no character can be found.
        /// </summary>
        private static bool GetImageOrientationInternal(OcrInput ocrInput,
            IronOcr.IronTesseract engine, out DocumentRecognition.OrientationDocument doc, out string errorMessage)
        {
            OcrResult result;
            using (var ironOcrInput = (IronOcr.OcrInput)ocrInput)
            {
                result = engine.Read(ironOcrInput);
            }
            // Only the first page is used, so the result holds one OrientationPage.
            var page = result.Pages[0];
            int rotation;
            if (page.Rotation == 0D)
            {
                // This shenanigans seems to be necessary because Tesseract totally wets the bed, when it's confronted
                // with Tesseract-produced PDFs (and even ScanSnap PDFs to an extent).  It works well when the image-only
                // PDF was produced in some other, non-busted way.
                int totalLines = 0;
                // Counts lines with more than three characters of text whose box is taller than
                // wide, as a sign of text running vertically.
                int totalCharsTallerThanWide = 0;
                foreach (var block in page.Paragraphs)
                {
                    foreach (var line in block.Lines)
                    {
                        totalLines++;
                        // This seems to work well in practice.
                        if (line.Text.Length > 3 && line.Height > line.Width)
                            totalCharsTallerThanWide += 1;
                    }
                }
                // Unnecessary, yet appreciated, safety precaution. (if needed)
                OcrResult.Character firstCharacter = null;
                try
                {
                    // Finds the first character through the first block, paragraph, line and word
                    // that have children; the empty catch leaves firstCharacter null if this
                    // lookup throws.
                    firstCharacter = page.Blocks.FirstOrDefault(x => x.Paragraphs.Length > 0)?.Paragraphs
                        .FirstOrDefault(x => x.Lines.Length > 0)?.Lines.FirstOrDefault(x => x.Words.Length > 0)?.Words
                        .FirstOrDefault(x => x.Characters.Length > 0)?.Characters[0];
                }
                catch
                {
                }
                if (firstCharacter == null)
                {
                    doc = null;
                    errorMessage = "Unable to find ny character data.  Unable to determine orientation.";
                    return false;
                }
                var height = firstCharacter.Height;
                var width = firstCharacter.Width;
                rotation = 0;
                // At least half the lines being taller than wide counts as vertical text. Example:
                // 6 of 10 lines gives 0.6, so the first character then picks 270 (zero height,
                // positive width) or 90 (zero width); other sizes leave 0.
                if ((double)totalCharsTallerThanWide / totalLines >= 0.5)
                {
                    if (height == 0 && width > 0)
                    {
                        rotation = 270;
                    }
                    else if (width == 0)
                    {
                        rotation = 90;
                    }
                }
                else
                {
                    // With mostly horizontal lines, only a first character with zero height and
                    // zero width gives 180.
                    if (height == 0 && width == 0)
                    {
                        rotation = 180; // It's my guess, anyway.
                    }
                }
            }
            else
            {
                // The library returns its rotation values as floating points supposedly from across a range of 0 through 
                // 359.9999, yet I've never seen it to actually be a non-integers result.
                rotation = Convert.ToInt32(page.Rotation);
            }
            // Keeps the angle below 360, so a Rotation of 360 becomes 0; Convert.ToInt32 above
            // rounds to the nearest integer rather than truncating.
            rotation = rotation % 360;
            // Confidence is fixed at 100 on this path as well.
            doc = new DocumentRecognition.OrientationDocument(new DocumentRecognition.OrientationPage[]
            {
                new DocumentRecognition.OrientationPage(rotation, 100F)
            });
            errorMessage = null;
            return true;
        }

        /// <summary>
        /// Returns the paragraph's text and, through confidence, the mean character confidence
        /// scaled from percent to a fraction.
        /// </summary>
        private static string GetTextAndMetadataFromParagraph(OcrResult.Paragraph paragraph, out double confidence)
        {
            int count = 0;
            confidence = 0;
            foreach (var ch in paragraph.Characters)
            {
                count++;
                confidence += ch.Confidence;
            }
            // Example: characters with confidence 90, 80 and 100 sum to 270, and 270 / (3 * 100) =
            // 0.9.
            confidence /= (count * 100D);
            return paragraph.Text;
        }
        private static bool GetTextAtLocationUsingElement(System.Windows.Point point,
            OcrResult.OcrResultElement[] elem, out string textAtLocation, bool acceptClosestElement,
            double distanceToleranceInPixels)
        {
            return GetTextAtLocationUsingElement(point, elem, out textAtLocation, acceptClosestElement,
                distanceToleranceInPixels);
        }
    }
}
