/*
 * Decides whether a PDF captured "as is" should be switched to a stored-OCR action, draws the
 * typed signatures of a signature session onto a PDF copy of its document, and converts PDFs to
 * PDF/A-1b. The searchability policy probes a PDF for extractable text only when capture-as-is,
 * semantic search, OCR availability and a .pdf extension all line up. When that text is missing or
 * extraction fails, the requested action becomes StoreOcrInDbCaptureAsIs. Flattening converts the
 * source to PDF, loads embedded TrueType fonts per name and size, and writes each signature at its
 * pixel position scaled to points. The PDF/A path saves any already-compliant input nowhere and
 * otherwise converts, optimizes and saves with Aspose.
 */
using Pdf4net = O2S.Components.PDF4NET;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf
{
    public static class ElectronicPdfCaptureSearchabilityPolicy
    {
        public static MakeSearchableAction ResolveActionFromPath(
            MakeSearchableAction requestedAction,
            string fileName,
            bool semanticSearchEnabled,
            bool storeOcrActionAvailable,
            string pdfPath)
        {
            // Any other combination of inputs returns the request untouched, so the file is never
            // opened in those cases.
            if (!ShouldInspect(requestedAction, fileName, semanticSearchEnabled, storeOcrActionAvailable))
                return requestedAction;

            var hasSearchableText = false;
            try
            {
                // Whitespace-only text counts as no text. An extraction exception is swallowed and
                // leaves the flag false, so an unreadable PDF is routed to OCR rather than failing
                // the capture.
                hasSearchableText = !string.IsNullOrWhiteSpace(PdfSemanticTextExtractor.ExtractText(pdfPath));
            }
            catch
            { }

            // Re-applies the same gate and then chooses by the flag. The bytes overload below
            // follows the identical sequence.
            return ResolveAction(requestedAction, fileName, semanticSearchEnabled, storeOcrActionAvailable, hasSearchableText);
        }

        public static MakeSearchableAction ResolveAction(
            MakeSearchableAction requestedAction,
            string fileName,
            bool semanticSearchEnabled,
            bool storeOcrActionAvailable,
            byte[] pdfBytes)
        {
            if (!ShouldInspect(requestedAction, fileName, semanticSearchEnabled, storeOcrActionAvailable))
                return requestedAction;

            var hasSearchableText = false;
            try
            {
                hasSearchableText = !string.IsNullOrWhiteSpace(PdfSemanticTextExtractor.ExtractText(pdfBytes));
            }
            catch
            { }

            return ResolveAction(requestedAction, fileName, semanticSearchEnabled, storeOcrActionAvailable, hasSearchableText);
        }

        public static MakeSearchableAction ResolveAction(
            MakeSearchableAction requestedAction,
            string fileName,
            bool semanticSearchEnabled,
            bool storeOcrActionAvailable,
            bool hasSearchableText)
        {
            // Example: CaptureAsIs, semantic search on, OCR action available, "scan.PDF" and no
            // text gives StoreOcrInDbCaptureAsIs. The same inputs with text, or with "scan.tif",
            // return CaptureAsIs.
            if (!ShouldInspect(requestedAction, fileName, semanticSearchEnabled, storeOcrActionAvailable)
                || hasSearchableText)
                return requestedAction;

            return MakeSearchableAction.StoreOcrInDbCaptureAsIs;
        }

        private static bool ShouldInspect(
            MakeSearchableAction requestedAction,
            string fileName,
            bool semanticSearchEnabled,
            bool storeOcrActionAvailable)
        {
            // The extension match ignores case. A null file name gives a null extension and so
            // never matches.
            return requestedAction == MakeSearchableAction.CaptureAsIs
                && semanticSearchEnabled
                && storeOcrActionAvailable
                && string.Equals(Path.GetExtension(fileName), ".pdf", StringComparison.OrdinalIgnoreCase);
        }
    }

    public class PdfGeneration : IDisposable
    {
        #region ImageStamper Impl

        // Specified by user
        private const string FontName_AguafinaScriptRegular = "aguafinaScript-Regular";
        private const string FontName_PabloImpallariDancingScript = "pabloImpallariDancingScript";
        private const string FontName_WorkInsStudioVarianeScript = "workInsStudioVarianeScript";

        private const string FontName_LiberationSerifRegular = "liberationSerif-Regular";
        private const string FontName_LiberationSansRegular = "liberationSans-Regular";

        /// <summary>
        /// Lists the five font keys that GetCustomScriptFonts and GetAdditionalYOffsetPoints
        /// accept. Any other FontName on a signature makes flattening throw.
        /// </summary>
        public static IReadOnlyList<string> CustomScriptFontNames { get; } = Array.AsReadOnly(new[] { FontName_PabloImpallariDancingScript, FontName_AguafinaScriptRegular, FontName_WorkInsStudioVarianeScript, FontName_LiberationSerifRegular, FontName_LiberationSansRegular });

        public static string FlattenSignatureSessionToPdf(SignatureSession sigSession)
        {
            // Writes the PDF to the system temp folder, reads the document's stored path, and
            // includes every signatory.
            return FlattenSignatureSessionToPdf(sigSession, Path.GetTempPath(), null);
        }

        /// <summary>
        /// Returns the path of the converted PDF, which is overwritten in place with the drawn
        /// signatures. A non-null includedSignatoryIds restricts drawing to those signatories, and
        /// an empty collection draws none.
        /// </summary>
        internal static string FlattenSignatureSessionToPdf(SignatureSession sigSession, string outputDirectory, string sourceDocumentPath, ICollection<Guid> includedSignatoryIds = null)
        {
            var sessionId = sigSession.Id.Value;
            // When sourceDocumentPath is null, the filepath of the underlying doc is used
            // (normal behavior). When the value is NOT null, passthrough that value as the user intended to
            // specify the source document file path.
            var currentDocumentPath = sourceDocumentPath ?? Document.GetDocPathByDocId(sigSession.DocumentId.Value);

            // Conversion errors are logged through the callback. The returned path is both the
            // file opened below and the file saved at the end.
            var convertedPdfFilePath = FileConversion.FileConverter.ConvertFileToPdf(sigSession.Id.Value.ToString(), currentDocumentPath, outputDirectory, (ex) => { LogHelper.Log(ex); });

            var signatures = new SignatureSessionSignatorySignatureCollection();
            signatures.LoadForSignatureSession(sessionId);

            var customPdf4netFonts = new Dictionary<KeyValuePair<string, float>, Pdf4net.Graphics.Fonts.TrueTypeFont>(); // FontKeyName + FontSize (key), Pdf4net.Graphics.Fonts.TrueTypeFont (value)
            // The cache lives only for this call, so each name and size pair builds one
            // TrueTypeFont per flatten. A repeated pair reuses it without reading the resource
            // again.
            var loadFontFunc = new Func<string, float, LoadedFont>((fontName, fontSize) =>
            {
                var pdf4netFont = default(Pdf4net.Graphics.Fonts.TrueTypeFont);
                // Lazy means the embedded resource is copied only on a cache miss. On a hit there
                // is nothing to dispose in the finally block.
                var customFontStream = new Lazy<MemoryStream>(() => GetCustomScriptFonts(fontName));
                try
                {
                    var key = new KeyValuePair<string, float>(fontName, fontSize);
                    if (!customPdf4netFonts.TryGetValue(key, out pdf4netFont))
                    {
                        var fontStream = customFontStream.Value;
                        pdf4netFont = new Pdf4net.Graphics.Fonts.TrueTypeFont(fontStream, fontSize, true);
                        customPdf4netFonts.Add(key, pdf4netFont);
                    }
                }
                finally
                {
                    // The font stream is disposed whether or not construction succeeded. Only the
                    // constructed TrueTypeFont is kept in the cache.
                    if (customFontStream.IsValueCreated)
                        customFontStream.Value.Dispose();
                }

                return new LoadedFont()
                {
                    FontKeyName = fontName,
                    Pdf4netFont = pdf4netFont
                };
            });

            Pdf4net.PDFDocument pdfDocument = null;
            try
            {
                pdfDocument = new Pdf4net.PDFDocument(convertedPdfFilePath);
                pdfDocument.SerialNumber = "PDF4NET-SERIAL-NUMBER"; // required for subsetting font support

                Pdf4net.PDFPage page = null;
                // Starting at -1 forces a page lookup for the first signature whatever its page
                // number.
                int pageIndex = -1;

                Func<double, double> toPoints = (a) => (a / 200) * 72; //= helper method to convert from pixels to points since the signature sizes are saved as pixels

                var rgbColor = new Pdf4net.Graphics.PDFRgbColor(Color.Black);
                var pen = new Pdf4net.Graphics.PDFPen(rgbColor, 1);
                var brush = new Pdf4net.Graphics.PDFBrush(rgbColor);

                // Sorting by page lets the page object be fetched only when the page number
                // changes. Page.Value is used directly as the index into pdfDocument.Pages.
                foreach (var s in signatures.Where(item => includedSignatoryIds == null || includedSignatoryIds.Contains(item.SignatureSessionSignatoryId.Value)).OrderBy(x => x.Page.Value))
                {
                    if (s.Page.Value != pageIndex)
                    {
                        pageIndex = s.Page.Value;
                        page = pdfDocument.Pages[pageIndex];
                    }

                    // Example: a stored font size of 100 pixels becomes (100 / 200) * 72 = 36
                    // points. A Left of 400 becomes x = 144 points.
                    var fontSize = Convert.ToSingle(toPoints(s.FontSize.Value));
                    var font = loadFontFunc(s.FontName, fontSize);
                    // The offset is added to the top coordinate, in the same point units as the
                    // converted Top value.
                    var additionalYOffsetPoints = font.GetAdditionalYOffsetPoints(fontSize);
                    page.Canvas.DrawText(s.Value, font.Pdf4netFont, brush, toPoints(s.Left.Value), toPoints(s.Top.Value) + additionalYOffsetPoints);
                }

                // Saving over the path that was loaded means the caller receives the signed file
                // at the same location.
                pdfDocument.Save(convertedPdfFilePath);
            }
            finally
            {
                // Disposing in finally releases the PDF4NET document even when a page index or
                // font load throws mid-loop.
                if (pdfDocument != null)
                    pdfDocument.Dispose();
            }

            return convertedPdfFilePath;
        }

        private class LoadedFont
        {
            public string FontKeyName;
            public Pdf4net.Graphics.Fonts.TrueTypeFont Pdf4netFont;

            /// <summary>
            /// The offset grows in proportion to the point size, except for the Aguafina script
            /// font, which gets none. For the two Liberation fonts a 108-point size gives 26, and
            /// 54 points gives 13.
            /// </summary>
            public double GetAdditionalYOffsetPoints(float fontPointSize)
            {
                double offsetPixels;
                switch (FontKeyName)
                {
                    case FontName_AguafinaScriptRegular:
                        offsetPixels = 0;
                        break;
                    case FontName_PabloImpallariDancingScript:
                        offsetPixels = (double)fontPointSize * 0.2179794586416033;
                        break;
                    case FontName_WorkInsStudioVarianeScript:
                        offsetPixels = (double)fontPointSize * 0.15258562104912232;
                        break;
                    case FontName_LiberationSerifRegular:
                    case FontName_LiberationSansRegular:
                        offsetPixels = (double)fontPointSize * (26d / 108d);
                        break;
                    default:
                        // Normally not reached for unknown names, because loading such a font in
                        // GetCustomScriptFonts already throws first.
                        throw new Exception(string.Format(Properties.Resources.exception_UknownCustomFontFormat, Pdf4netFont.Name));
                }

                return offsetPixels;
            }
        }

        #region Custom Fonts

        /// <summary>
        /// Maps a font key to a manifest resource under the signatures fonts namespace and copies
        /// it into a new MemoryStream. The caller owns that stream and must dispose it.
        /// </summary>
        private static MemoryStream GetCustomScriptFonts(string fontName)
        {
            var thisAssemblyNamespace = "Dravobex.ContentCentral.BusinessObjects.Imaging.Signatures.Fonts";

            var resourceName = $"{thisAssemblyNamespace}.";
            switch (fontName)
            {
                case FontName_AguafinaScriptRegular:
                    resourceName += "AguafinaScript-Regular.ttf";
                    break;
                case FontName_PabloImpallariDancingScript:
                    resourceName += "Dancing-Script.ttf";
                    break;
                case FontName_WorkInsStudioVarianeScript:
                    resourceName += "Variane-Script.ttf";
                    break;
                case FontName_LiberationSerifRegular:
                    resourceName += "LiberationSerif-Regular.ttf";
                    break;
                case FontName_LiberationSansRegular:
                    resourceName += "LiberationSans-Regular.ttf";
                    break;
                default:
                    // An unrecognised key throws here, before any resource lookup.
                    throw new Exception(string.Format(Properties.Resources.exception_UknownCustomFontFormat, fontName));
            }

            var fontStream = new MemoryStream();
            using (var resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                resourceStream.CopyTo(fontStream);
            }
            // Rewinding is needed because CopyTo leaves the position at the end, and readers would
            // otherwise see an empty stream.
            fontStream.Position = 0;

            return fontStream;
        }

        /// <summary>
        /// Builds a System.Drawing Font from font file bytes by copying them into unmanaged memory
        /// for PrivateFontCollection.AddMemoryFont. The size is interpreted in points.
        /// </summary>
        private static Font LoadFont(MemoryStream fontFileStream, int fontSize, FontStyle fontStyle)
        {
            // Native way to loading fonts not in local system, without using the GAC.
            var pnt_str = IntPtr.Zero; ;

            //Use PrivateFontCollection to create font of any size
            var fontCollection = new PrivateFontCollection();

            try
            {
                // Resets the position so Length and ToArray describe the whole file. The finally
                // block rewinds again so the caller can reuse the stream.
                fontFileStream.Position = 0;
                var fntDataSize = (int)fontFileStream.Length;
                pnt_str = Marshal.AllocHGlobal(fntDataSize);
                System.Runtime.InteropServices.Marshal.Copy(fontFileStream.ToArray(), 0, pnt_str, fntDataSize);
                fontCollection.AddMemoryFont(pnt_str, fntDataSize);
            }
            finally
            {
                if (pnt_str != IntPtr.Zero)
                    Marshal.FreeHGlobal(pnt_str);

                fontFileStream.Position = 0;
            }

            // Fails explicitly when the bytes yielded no family instead of indexing an empty
            // array.
            if (fontCollection.Families.Length == 0)
            {
                throw new InvalidOperationException("No font familiy found when loading font");
            }

            return new Font(fontCollection.Families[0], fontSize, fontStyle, GraphicsUnit.Point);
        }

        #endregion
        #endregion

        #region Convert Document to PDF/A

        /// <summary>
        /// NOTE: this method WILL dispose the input pdfDocument
        /// </summary>
        public static void ConvertToPdfA_1b_DisposingInputPDF(Pdf4net.PDFDocument pdfDocument, string outputFilePath)
        {
            // The temp file is opened with DeleteOnClose, so it is removed when this using block
            // ends, including after an exception.
            using (var tempPdfFile = new FileStream(Path.GetTempFileName(), System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.RandomAccess | FileOptions.DeleteOnClose))
            {
                pdfDocument.Save(tempPdfFile);
                // The input document is disposed here, so the caller must not use it after this
                // call.
                pdfDocument.Dispose();

                // Rewinds so Aspose reads the saved PDF from its first byte.
                tempPdfFile.Position = 0;

                ConvertToPdfA_1b(tempPdfFile, outputFilePath);
            }
        }

        public static void ConvertToPdfA_1b(string pdfFilePath, string outputFilePath)
        {
            // GetTempFileName already creates an empty file, which is why the copy must overwrite
            // it. Working on a copy leaves the source file unopened by Aspose.
            var tempPdfPath = Path.GetTempFileName();
            File.Copy(pdfFilePath, tempPdfPath, overwrite: true);

            using (var pdfStream = new FileStream(tempPdfPath, FileMode.Open, FileAccess.Read, FileShare.None, 4096, FileOptions.RandomAccess | FileOptions.DeleteOnClose))
            {
                ConvertToPdfA_1b(pdfStream, outputFilePath);
            }
        }

        public static void ConvertToPdfA_1b(System.IO.Stream pdfStream, string outputFilePath)
        {
            // The Aspose license is applied on every call, before the document is opened.
            using (var licenseStream = Imaging.FileConversion.FileConverter.Licensing.GetLicenseStream(null))
            {
                var aspLic = new Aspose.Pdf.License();
                aspLic.SetLicense(licenseStream);

                using (var document = new Aspose.Pdf.Document(pdfStream))
                {
                    // Objects that cannot be made PDF/A-1b compliant are deleted rather than
                    // failing the conversion. Missing fonts fall back to default substitution.
                    var opts = new Aspose.Pdf.PdfFormatConversionOptions(Aspose.Pdf.PdfFormat.PDF_A_1B, Aspose.Pdf.ConvertErrorAction.Delete)
                    {
                        FontEmbeddingOptions =
                        {
                            UseDefaultSubstitution = true
                        }
                    };

                    using (var validationLogStream = new MemoryStream())
                    {
                        opts.LogStream = validationLogStream;
                        // If the input already validates as PDF/A-1b, the method returns here and
                        // nothing is written to outputFilePath.
                        if (document.Validate(opts))
                            return;
                    }

                    using (var logStream = new MemoryStream())
                    {
                        opts.LogStream = logStream;
                        // A separate log stream is used, so the conversion errors reported below
                        // are not mixed with the validation log.
                        if (document.Convert(opts))
                        {
                            // Unused and duplicate streams are pruned after conversion to shrink
                            // the saved file.
                            document.OptimizeResources(new Aspose.Pdf.Document.OptimizationOptions
                            {
                                RemoveUnusedStreams = true,
                                RemoveUnusedObjects = true,
                                LinkDuplcateStreams = true
                            });

                            document.Save(outputFilePath);
                        }
                        else
                        {
                            // Read the log stream to get the  
                            // information regarding document 
                            // validation errors 
                            var result = Encoding.UTF8.GetString(logStream.ToArray());
                            // The UTF-8 text of Aspose's conversion log becomes the inner
                            // exception message.
                            throw new Exception("Error converting to PDF/A.  See inner exception for details.", new Exception(result));
                        }
                    }
                }
            }
        }

        #endregion

        public void Dispose()
        {
            // Finalization is suppressed after an explicit Dispose, so the finalizer's
            // unmanaged-only pass does not run again.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Subclasses override the two hooks. The managed hook runs only on explicit disposal,
        /// while the unmanaged hook also runs from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManagedResources();
            }

            DisposeUnmanagedResources();
        }

        protected virtual void DisposeManagedResources()
        {

        }

        protected virtual void DisposeUnmanagedResources()
        {

        }

        ~PdfGeneration()
        {
            // Passing false skips the managed hook, because managed objects may already be
            // finalized at this point.
            Dispose(false);
        }
    }
}
