/*
 * Converts one source file (Word, Excel, MSG/EML email, PowerPoint, Visio, Project, DWG/DXF
 * drawing or TIFF) into a PDF, HTML or zip byte stream, using Aspose libraries, GdPicture,
 * PDF4NET, Chilkat and an optional external CAD renderer process. The constructor's Init picks a
 * tool by extension, loads the document into one private field, records that choice in _toolType
 * and rewrites FilePath to the output name. TryGetConvertedFileStream then switches on _toolType
 * to save that document into a MemoryStream, and Dispose releases the field for that tool and
 * deletes any temporary PDF. Static helpers wrap this to write a PDF or per-page PNGs into a
 * directory. Other helpers open damaged PDFs by re-saving them through PdfSharp, then Aspose.Pdf.
 * Every Aspose license is read from one embedded resource.
 */
using Aspose.CAD;
using Aspose.Cells;
using Aspose.Diagram;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Pdf;
using Aspose.Slides;
using Aspose.Tasks;
using Aspose.ThreeD;
using Aspose.Words;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.Graphics;
using O2S.Components.PDF4NET.Graphics.Fonts;
using O2S.Components.PDF4NET.Graphics.Shapes;
using O2S.Components.PDF4NET.PDFFile;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using System.Drawing;

using GdPicture14;

using Dravobex.ContentCentral.BusinessObjects.Imaging;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.BusinessObjects.Properties;
using Newtonsoft.Json;
using System.Collections.Generic;
using Chilkat;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion
{
    /// <summary>
    /// Each instance converts the single file given to its constructor. Loading happens in the
    /// constructor and saving happens in TryGetConvertedFileStream, so the input file must stay
    /// readable until the export has been taken. The instance then owns the loaded document and any
    /// temporary PDF until it is disposed.
    /// </summary>
    public class FileConverter : IDisposable
    {
        #region Properties

        /// <summary>
        /// After construction this no longer holds the input path. Init replaces it with the bare
        /// file name, without its directory, plus the output extension: "C:\in\plan.dwg" becomes
        /// "plan.pdf". An unmatched extension leaves it unchanged.
        /// </summary>
        public string FilePath { get; private set; }
        
        /// <summary>
        /// When true, an email is exported as a zip of its attachments instead of HTML. Init tests
        /// this before the thumbnail flag, so it wins when both are set.
        /// </summary>
        private bool _isGetEmailAttachments { get; set; }

        /// <summary>
        /// When true, exports stop after the first page or slide where the library's save options
        /// allow it. Emails are then rendered to PDF instead of HTML.
        /// </summary>
        private bool _isThumbnailGeneration { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Always throws, so every usable instance is built with a file path.
        /// </summary>
        public FileConverter()
        {
            throw new NotImplementedException("filePath must be provided in constructor");
        }

        /// <summary>
        /// All loading work happens here through Init. If loading fails, the instance disposes
        /// itself and throws, so a caller never receives a half-loaded converter.
        /// eventLoggerAction, when given, sees the original exception before it may be replaced by
        /// a general message.
        /// </summary>
        public FileConverter(string filePath, bool isGetEmailAttachments = false, bool isThumbnailGeneration = false, Action<Exception> eventLoggerAction = null)
        {
            FilePath = filePath;
            
            _isGetEmailAttachments = isGetEmailAttachments;
            
            _isThumbnailGeneration = isThumbnailGeneration;

            // Init must run after both flags are stored, because it reads them to choose between
            // the zip, PDF and HTML outputs for email.
            this.Init(eventLoggerAction);
        }

        /// <summary>
        /// Dispose(bool) ignores its argument, so a finalized instance still deletes its temporary
        /// PDF and releases the library objects its tool type owns.
        /// </summary>
        ~FileConverter()
        {
            this.Dispose(false);
        }

        #endregion Constructors

        #region Members

        /// <summary>
        /// Opens one license stream and applies it to the library that matches the extension. It
        /// then loads the file and sets _toolType and the output name. An extension with no case
        /// here leaves _toolType at None, and the later export then yields an empty stream. Any
        /// failure is passed to eventLoggerAction and then disposes the instance before rethrowing.
        /// </summary>
        private void Init(Action<Exception> eventLoggerAction = null)
        {
            // check if license can be used
            if (_licenseIsExpired == false)
            {
                // Missing-directory and missing-file errors are replaced by the general conversion
                // message. Every other exception is rethrown as it is.
                try
                {
                    using (var licenseStream = FileConverter.Licensing.GetLicenseStream())
                    {
                        // choose the converter by file extension
                        var _extension = Path.GetExtension(FilePath).ToLowerInvariant();
                        // The extension was lower-cased, so ".DOCX" and ".docx" take the same
                        // branch.
                        switch (_extension)
                        {
                            // Words Documents
                            case ".doc":
                            case ".docx":
                                {
                                    _toolType = ToolType.WordsDocument;
                                    var _license = new Aspose.Words.License();
                                    _license.SetLicense(licenseStream);
                                    asWordsDocument = new Aspose.Words.Document(FilePath);
                                    SetFilePathAsPdf();
                                }
                                break;
                            // Excel Workbooks
                            case ".xls":
                            case ".xlsx":
                            case ".xlsm":
                                {
                                    // Every worksheet is switched to landscape before anything is
                                    // saved, so the exported PDF pages use that orientation.
                                    _toolType = ToolType.CellsWorkbook;
                                    var _license = new Aspose.Cells.License();
                                    _license.SetLicense(licenseStream);
                                    asCellsWorkbook = new Workbook(FilePath);
                                    foreach (Worksheet _worksheet in asCellsWorkbook.Worksheets)
                                    {
                                        _worksheet.PageSetup.Orientation = Aspose.Cells.PageOrientationType.Landscape;
                                    }
                                    SetFilePathAsPdf();
                                }
                                break;
                            // Outlook Messages
                            case ".msg":
                            case ".eml":
                                {
                                    _toolType = ToolType.AsEmailMailMailMessage;
                                    var _license = new Aspose.Email.License();
                                    _license.SetLicense(licenseStream);
                                    // The MSG test looks at the file's content, so the branch
                                    // follows the real format whatever the extension says. For MSG
                                    // content, embedded messages keep their own format.
                                    if (MapiMessage.IsMsgFormat(FilePath))
                                        asEmailMailMailMessage = Aspose.Email.MailMessage.Load(FilePath, new MsgLoadOptions() { PreserveEmbeddedMessageFormat = true });
                                    else
                                        asEmailMailMailMessage = Aspose.Email.MailMessage.Load(FilePath);

                                    // Output is chosen in priority order: an attachments zip, then
                                    // a thumbnail PDF, then HTML. The matching SetFilePathAs call
                                    // sets the output extension.
                                    if (_isGetEmailAttachments)
                                        SetFilePathAsZip();
                                    else if (_isThumbnailGeneration)
                                    {
                                        var _wordsLicense = new Aspose.Words.License();
                                        // The Email license call has already moved the shared
                                        // stream's position. It is rewound so that Words can read
                                        // the same license from the start. Words is needed later
                                        // to turn the MHTML rendering into a PDF thumbnail.
                                        licenseStream.Position = 0;
                                        _wordsLicense.SetLicense(licenseStream);
                                        SetFilePathAsPdf();
                                    }
                                    else
                                        SetFilePathAsHtml();
                                }
                                break;
                            // Powerpoint
                            case ".ppt":
                            case ".pptx":
                                {
                                    _toolType = ToolType.SlidesPresentation;
                                    var _license = new Aspose.Slides.License();
                                    _license.SetLicense(licenseStream);
                                    asSlidesPresentation = new Aspose.Slides.Presentation(FilePath);
                                    SetFilePathAsPdf();
                                }
                                break;
                            // Only the .vsd extension reaches this branch.
                            case ".vsd":
                                {
                                    _toolType = ToolType.DiagramDiagram;
                                    var _license = new Aspose.Diagram.License();
                                    _license.SetLicense(licenseStream);
                                    asDiagramDiagram = new Aspose.Diagram.Diagram(FilePath);
                                    SetFilePathAsPdf();
                                }
                                break;
                            // Init handles .mpp, but IsFileExtensionSupported does not list it, so
                            // the static conversion helpers reject it before a converter is built.
                            case ".mpp":
                                {
                                    _toolType = ToolType.TasksProject;
                                    var _license = new Aspose.Tasks.License();
                                    _license.SetLicense(licenseStream);
                                    asTasksProject = new Aspose.Tasks.Project(FilePath);
                                    SetFilePathAsPdf();
                                }
                                break;
                            case ".dwg":
                            case ".dxf":
                                // Try the vector renderers first; if they fail, use Aspose.CAD's
                                // rasterizer and finally the drawing's embedded preview image.
                                if (!TryBuildVectorCadPreview(_extension))
                                {
                                    try
                                    {
                                        _toolType = ToolType.CADImage;
                                        var _license = new Aspose.CAD.License();
                                        _license.SetLicense(licenseStream);
                                        // This branch runs only after the external renderer and
                                        // the vector preview have both failed. When the CAD image
                                        // loads, its own size becomes the page size.
                                        asCADImage = Aspose.CAD.Image.Load(FilePath);
                                        asCADImageRasterizationOptions = new Aspose.CAD.ImageOptions.CadRasterizationOptions();
                                        // When the drawing reports an empty size, the page width
                                        // and height stay at the rasterization options' defaults.
                                        if (!asCADImage.Size.IsEmpty)
                                        {
                                            asCADImageRasterizationOptions.PageWidth = asCADImage.Size.Width;
                                            asCADImageRasterizationOptions.PageHeight = asCADImage.Size.Height;
                                        }
                                        asCADImageRasterizationOptions.CenterDrawing = true;
                                        // The drawing is centered and always scaled to fit the
                                        // page, whether that page comes from the drawing's size or
                                        // from the defaults.
                                        asCADImageRasterizationOptions.ScaleMethod = Aspose.CAD.FileFormats.Cad.ScaleType.AlwaysFitToPage;
                                        SetFilePathAsPdf();
                                    }
                                    catch (Exception cadRenderEx)
                                    {
                                        // If the image failed to load, asCADImage may already be
                                        // null or partly built. Its disposal is wrapped so a
                                        // second failure cannot hide the first.
                                        try
                                        {
                                            asCADImage?.Dispose();
                                        }
                                        catch { }
                                        // Both CAD fields are cleared before the fallback.
                                        // BuildCadFallbackPreview then sets _toolType to
                                        // PDFDocument, so export and Dispose use the PDF4NET
                                        // document instead.
                                        asCADImage = null;
                                        asCADImageRasterizationOptions = null;
                                        if (eventLoggerAction != null)
                                            eventLoggerAction(cadRenderEx);
                                        LogHelper.Log(
                                            "A CAD drawing could not be rendered by Aspose.CAD and is falling back to its embedded preview image. File: "
                                            + FilePath + ". " + cadRenderEx.Message,
                                            TraceEventType.Warning, "Content Viewer");
                                        // skipVectorAttempt is true because
                                        // TryBuildVectorCadPreview has already failed here,
                                        // including its external renderer attempt. Only the
                                        // embedded preview or a text page remains.
                                        BuildCadFallbackPreview(_extension, skipVectorAttempt: true);
                                    }
                                }
                                break;
                            case ".tif":
                            case ".tiff":
                                {
                                    // A TIFF becomes a PDF4NET document with one PDF page per TIFF
                                    // page, built in memory here and saved at export.
                                    _toolType = ToolType.PDFDocument;
                                    pdf4netPDFDocument = new O2S.Components.PDF4NET.PDFDocument();
                                    pdf4netPDFDocument.SerialNumber = "PDF4NET-SERIAL-PLACEHOLDER";
                                    using (var gdImg = new GdPictureImaging())
                                    {
                                        var gdLicense = new LicenseManager();
                                        gdLicense.RegisterKEY("GDPICTURE-LICENSE-KEY-PLACEHOLDER");
                                        var imgId = gdImg.CreateGdPictureImageFromFile(FilePath, false);
                                        var _imgStat = gdImg.GetStat();
                                        // GdPicture reports failure through GetStat instead of an
                                        // exception. A bad status is turned into the general
                                        // conversion exception, which the outer catch rethrows
                                        // after disposing.
                                        if (_imgStat != GdPictureStatus.OK)
                                            throw new Exception(Resources.fileconverter_generalconversionexception);
                                        // For a multipage TIFF, the page count is read from the
                                        // first load. That image is then released and the file is
                                        // reopened as a multipage image so its pages can be
                                        // selected one at a time.
                                        var _isMultipageTiff = gdImg.TiffIsMultiPage(imgId);
                                        if (_isMultipageTiff)
                                        {
                                            var _pages = gdImg.TiffGetPageCount(imgId);
                                            gdImg.ReleaseGdPictureImage(imgId);
                                            imgId = gdImg.TiffCreateMultiPageFromFile(FilePath, false);
                                            // TIFF pages are selected with 1-based indexes, so the
                                            // loop runs from 1 to _pages inclusive. A 3-page file
                                            // visits pages 1, 2 and 3.
                                            for (int _currPageIndex = 1; _currPageIndex <= _pages; _currPageIndex++)
                                            {
                                                gdImg.TiffSelectPage(imgId, _currPageIndex);
                                                // Each selected page is cloned into its own image.
                                                // The clone can then be converted and released in
                                                // the finally block without touching the multipage
                                                // handle.
                                                var pageImage = gdImg.CreateClonedGdPictureImage(imgId);
                                                try
                                                {
                                                    AddGdPictureImageToPdf4NetPDFDocument(gdImg, pageImage);
                                                }
                                                catch
                                                {
                                                    // A page that cannot be converted becomes a red text
                                                    // page instead of aborting. The PDF therefore keeps
                                                    // one page for each TIFF page.
                                                    AddTextPageToPdf4NetPdfDocument(Resources.FileConverter_CannotExtractPageForPreview);
                                                }
                                                finally
                                                {
                                                    gdImg.ReleaseGdPictureImage(pageImage);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // A single-page TIFF is converted from the image
                                                // loaded first. On failure, the PDF gets a single
                                                // text page instead.
                                                AddGdPictureImageToPdf4NetPDFDocument(gdImg, imgId);
                                            }
                                            catch
                                            {
                                                AddTextPageToPdf4NetPdfDocument(Resources.FileConverter_CannotExtractPageForPreview);
                                            }
                                        }
                                        // The output name changes before the image is released.
                                        // The PDF4NET pages built above hold the image data, so
                                        // releasing the GdPicture image afterwards does not affect
                                        // the export.
                                        SetFilePathAsPdf();
                                        gdImg.ReleaseGdPictureImage(imgId);
                                        GC.Collect();
                                        GC.WaitForPendingFinalizers();
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (DirectoryNotFoundException _dirNotFoundEx)
                {
                    if (eventLoggerAction != null)
                        eventLoggerAction(_dirNotFoundEx);
                    // Dispose runs before the throw so that anything the branch loaded, and any
                    // temporary PDF from the external renderer, is released. It also suppresses
                    // the finalizer.
                    Dispose();
                    throw new Exception(Resources.fileconverter_generalconversionexception);
                }
                catch (FileNotFoundException _fileNotFoundEx)
                {
                    if (eventLoggerAction != null)
                        eventLoggerAction(_fileNotFoundEx);
                    Dispose();
                    throw new Exception(Resources.fileconverter_generalconversionexception);
                }
                catch (Exception _ex)
                {
                    if (eventLoggerAction != null)
                        eventLoggerAction(_ex);
                    Dispose();
                    // Rethrows the same exception object after logging and disposal.
                    throw _ex;
                }
            }
        }

        /// <summary>
        /// Runs the external CAD renderer to turn the drawing into a PDF, then makes that PDF
        /// the export stream. Returns false when no renderer is configured/installed or it fails,
        /// so the caller can fall back to the built-in renderers.
        /// </summary>
        private bool TryExternalCadRender(string extension)
        {
            // Only DWG and DXF are sent to the external renderer.
            if (extension != ".dwg" && extension != ".dxf")
                return false;

            string renderer;
            string pdfPath;
            try
            {
                // A null result means no renderer is configured or installed, so the caller moves
                // on to the built-in renderers.
                renderer = ResolveExternalCadRenderer();
                if (renderer == null)
                    return false;
                // The path is placed inside double quotes on the command line, so a path that
                // contains a quote is refused instead of being split into other arguments.
                if (FilePath.IndexOf('"') >= 0)
                    return false;
                // The temporary file name uses a GUID in "N" format, 32 hex digits without
                // hyphens, so concurrent conversions do not collide.
                pdfPath = Path.Combine(Path.GetTempPath(), "ccdwg_" + Guid.NewGuid().ToString("N") + ".pdf");
            }
            catch { return false; }

            try
            {
                var startInfo = new ProcessStartInfo(renderer);
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;
                startInfo.Arguments = "--render \"" + FilePath + "\" \"" + pdfPath + "\"";

                using (var p = Process.Start(startInfo))
                {
                    // Both redirected outputs are read asynchronously before the wait starts. This
                    // stops a full pipe from blocking the child process while WaitForExit is
                    // waiting.
                    var stdout = p.StandardOutput.ReadToEndAsync();
                    var stderr = p.StandardError.ReadToEndAsync();
                    // The wait is limited by ExternalCadRenderTimeoutMs. With 120000 ms the log
                    // message reads "120s". A process that has not exited by then is killed, and
                    // the attempt counts as failed.
                    if (!p.WaitForExit(ExternalCadRenderTimeoutMs))
                    {
                        try { p.Kill(); } catch { }
                        LogHelper.Log(
                            "The external CAD renderer did not finish within " + (ExternalCadRenderTimeoutMs / 1000) + "s and was stopped. File: " + FilePath,
                            TraceEventType.Warning, "Content Viewer");
                        return false;
                    }
                    // A non-zero exit code counts as failure. The captured error text, trimmed, is
                    // added to the log entry.
                    if (p.ExitCode != 0)
                    {
                        LogHelper.Log(
                            "The external CAD renderer exited with " + p.ExitCode + ". File: " + FilePath + ". " + (stderr.Result ?? string.Empty).Trim(),
                            TraceEventType.Warning, "Content Viewer");
                        return false;
                    }
                }

                // The renderer's output must exist and be at least 8 × 1024 = 8192 bytes. A
                // missing or smaller file counts as a failed render and is deleted in the finally
                // block.
                var pdfInfo = new FileInfo(pdfPath);
                if (!pdfInfo.Exists || pdfInfo.Length < 8L * 1024L)
                    return false;

                // On success the temporary PDF is adopted: export copies its bytes, and Dispose
                // deletes it.
                _toolType = ToolType.PreRenderedPdfFile;
                _preRenderedPdfPath = pdfPath;
                SetFilePathAsPdf();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log(
                    "The external CAD renderer could not be run; falling back to the built-in renderer. File: " + FilePath + ". " + ex.Message,
                    TraceEventType.Warning, "Content Viewer");
                return false;
            }
            finally
            {
                // If a PDF was successfully adopted (_preRenderedPdfPath set) it is removed when
                // this object is disposed; otherwise clean up the temp file here.
                if (_preRenderedPdfPath == null)
                {
                    try { if (File.Exists(pdfPath)) File.Delete(pdfPath); } catch { }
                }
            }
        }

        /// <summary>
        /// Returns the path of the renderer executable, or null. A non-blank "CadRendererPath" app
        /// setting decides on its own: if the setting is present but the file does not exist, the
        /// result is null and the default locations are not searched. Otherwise the app base
        /// directory and then the executing assembly's directory are probed, each under two
        /// relative paths, and the first file found wins. Any probe that throws is skipped.
        /// </summary>
        private static string ResolveExternalCadRenderer()
        {
            string configured = ConfigurationManager.AppSettings["CadRendererPath"];
            if (!string.IsNullOrWhiteSpace(configured))
                return File.Exists(configured) ? configured : null;

            var baseDirs = new List<string>();
            try
            {
                string appBase = AppDomain.CurrentDomain.BaseDirectory;
                if (!string.IsNullOrEmpty(appBase)) baseDirs.Add(appBase);
            }
            catch { }
            try
            {
                string loadDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (!string.IsNullOrEmpty(loadDir)) baseDirs.Add(loadDir);
            }
            catch { }

            foreach (string baseDir in baseDirs)
            {
                foreach (string rel in new[] { @"cadrenderer\OpenCADStudio.exe", @"bin\cadrenderer\OpenCADStudio.exe" })
                {
                    try
                    {
                        string candidate = Path.Combine(baseDir, rel);
                        if (File.Exists(candidate)) return candidate;
                    }
                    catch { }
                }
            }
            return null;
        }

        /// <summary>
        /// Renders a DWG/DXF drawing through the built-in vector path and makes that the
        /// export source. Returns true only if the drawing's geometry was renderable.
        /// </summary>
        private bool TryBuildVectorCadPreview(string extension)
        {
            // Any other extension returns false at once, without touching the converter's state.
            if (extension != ".dwg" && extension != ".dxf")
                return false;

            // First choice: the external CAD renderer, when one is installed.
            if (TryExternalCadRender(extension))
                return true;

            // A fresh PDF4NET document is prepared, with _toolType set to match, before the
            // in-process vector renderer draws into it.
            _toolType = ToolType.PDFDocument;
            pdf4netPDFDocument = new O2S.Components.PDF4NET.PDFDocument();
            pdf4netPDFDocument.SerialNumber = "PDF4NET-SERIAL-PLACEHOLDER";

            bool rendered = false;
            try
            {
                // A false result and a thrown exception are treated alike. Both leave rendered
                // false and lead to the reset below.
                rendered = DwgVectorPreview.TryRender(FilePath, pdf4netPDFDocument);
            }
            catch (Exception vectorEx)
            {
                LogHelper.Log(
                    "Vector rendering of a CAD drawing failed; falling back to the other preview paths. File: "
                    + FilePath + ". " + vectorEx.Message,
                    TraceEventType.Warning, "Content Viewer");
            }

            // Only a successful vector render changes the output name and returns true. On false,
            // _toolType is still PDFDocument, and the caller either overwrites it with CADImage or
            // builds a fallback.
            if (rendered)
            {
                SetFilePathAsPdf();
                return true;
            }

            // Discard any partial drawing the vector renderer may have added.
            pdf4netPDFDocument = new O2S.Components.PDF4NET.PDFDocument();
            pdf4netPDFDocument.SerialNumber = "PDF4NET-SERIAL-PLACEHOLDER";
            return false;
        }

        /// <summary>
        /// When the CAD renderers cannot render a drawing, fall back to the preview image
        /// embedded in a DWG file. The image is saved to a temp file and fed to the GdPicture
        /// bitmap path. Failing that a text page tells the user the drawing could not be rendered.
        /// </summary>
        private void BuildCadFallbackPreview(string extension, bool skipVectorAttempt = false)
        {
            // Each call starts from an empty PDF4NET document, so pages from an earlier attempt
            // are never mixed into the fallback.
            _toolType = ToolType.PDFDocument;
            pdf4netPDFDocument = new O2S.Components.PDF4NET.PDFDocument();
            pdf4netPDFDocument.SerialNumber = "PDF4NET-SERIAL-PLACEHOLDER";

            // Init passes skipVectorAttempt as true because it has already tried the vector path.
            // With the default value, a successful vector render ends this method early.
            if (!skipVectorAttempt && TryBuildVectorCadPreview(extension))
                return;

            string embeddedPreviewPath = null;
            try
            {
                // Only DWG files carry a preview that can be read here. A DXF leaves the path null
                // and gets the text page.
                if (extension == ".dwg")
                    embeddedPreviewPath = ExtractEmbeddedDwgPreviewToTempFile();

                if (embeddedPreviewPath != null)
                {
                    using (var gdImg = new GdPictureImaging())
                    {
                        var gdLicense = new LicenseManager();
                        gdLicense.RegisterKEY("GDPICTURE-LICENSE-KEY-PLACEHOLDER");
                        int imgId = gdImg.CreateGdPictureImageFromFile(embeddedPreviewPath, false);
                        try
                        {
                            // GdPicture reports load failure through GetStat. The exception thrown
                            // here leads to the catch block, which logs it and substitutes the
                            // text page.
                            if (gdImg.GetStat() != GdPictureStatus.OK)
                                throw new Exception("GdPicture could not open the embedded CAD preview image.");
                            AddGdPictureImageToPdf4NetPDFDocument(gdImg, imgId);
                        }
                        finally
                        {
                            gdImg.ReleaseGdPictureImage(imgId);
                        }
                    }
                }
                else
                {
                    AddTextPageToPdf4NetPdfDocument(Resources.FileConverter_CannotExtractPageForPreview);
                }
            }
            catch (Exception fallbackEx)
            {
                // A failure in any preview step is logged and not rethrown. The document is
                // rebuilt holding only the text page, so partial pages are dropped.
                LogHelper.Log(
                    "Could not build a fallback preview for a CAD drawing. File: " + FilePath + ". " + fallbackEx.Message,
                    TraceEventType.Warning, "Content Viewer");
                pdf4netPDFDocument = new O2S.Components.PDF4NET.PDFDocument();
                pdf4netPDFDocument.SerialNumber = "PDF4NET-SERIAL-PLACEHOLDER";
                AddTextPageToPdf4NetPdfDocument(Resources.FileConverter_CannotExtractPageForPreview);
            }
            finally
            {
                // The extracted preview is a temporary file that is only needed while GdPicture
                // loads it, so it is deleted whether or not the conversion succeeded.
                if (embeddedPreviewPath != null)
                {
                    try { File.Delete(embeddedPreviewPath); } catch { }
                }
            }

            // Every path through this method ends here, including the catch path, so the output is
            // named as a PDF.
            SetFilePathAsPdf();
        }

        /// <summary>
        /// Reads the preview image stored inside the DWG with ACadSharp and writes it to a new
        /// temporary file. The caller must delete that file. Returns null when the drawing has no
        /// preview, or when a BMP preview cannot be given a valid file header.
        /// </summary>
        private string ExtractEmbeddedDwgPreviewToTempFile()
        {
            byte[] imageData;
            using (var fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var dwgReader = new ACadSharp.IO.DwgReader(fileStream))
            {
                var preview = dwgReader.ReadPreview();
                if (preview == null || preview.RawImage == null || preview.RawImage.Length == 0)
                    return null;
                // BMP previews are stored as a bare device-independent bitmap, so a file header is
                // added before GdPicture opens them. Other preview types are written as stored.
                imageData = preview.Code == ACadSharp.DwgPreview.PreviewType.Bmp
                    ? AddBitmapFileHeaderToDib(preview.RawImage)
                    : preview.RawImage;
            }

            if (imageData == null || imageData.Length == 0)
                return null;

            // The temporary file gets the generic ".img" extension and a GUID name, so parallel
            // conversions do not overwrite each other's preview.
            string tempPath = Path.Combine(Path.GetTempPath(), "cc-dwg-preview-" + Guid.NewGuid().ToString("N") + ".img");
            File.WriteAllBytes(tempPath, imageData);
            return tempPath;
        }

        /// <summary>
        /// Wraps a headerless Windows DIB (BITMAPINFOHEADER + optional color table + pixel data) in a
        /// proper 14-byte BITMAPFILEHEADER so that GdPicture can open it as a standard .bmp file.
        /// </summary>
        private static byte[] AddBitmapFileHeaderToDib(byte[] dib)
        {
            // A DIB shorter than the 40-byte BITMAPINFOHEADER cannot be wrapped, so null is
            // returned and the caller treats the drawing as having no preview.
            if (dib == null || dib.Length < 40)
                return null;

            // The first four bytes give the header size. It must be at least 40 and must fit
            // inside the data; otherwise the input is rejected.
            int dibHeaderSize = BitConverter.ToInt32(dib, 0);
            if (dibHeaderSize < 40 || dibHeaderSize > dib.Length)
                return null;

            // In a BITMAPINFOHEADER, the bit count is a 16-bit value at offset 14, and the
            // used-colors count is a 32-bit value at offset 32.
            int bitsPerPixel = BitConverter.ToUInt16(dib, 14);
            int colorsUsed = BitConverter.ToInt32(dib, 32);
            // A non-zero used-colors count gives the palette length directly. Otherwise images of
            // 8 bits per pixel or fewer have 2^bpp entries, and deeper images have none. An 8-bpp
            // image with count 0 therefore has 256 entries.
            int colorTableEntryCount = colorsUsed != 0 ? colorsUsed : (bitsPerPixel <= 8 ? 1 << bitsPerPixel : 0);
            // Pixel data follows the 14-byte file header, the DIB header and 4 bytes per palette
            // entry. Example: 14 + 40 + 256 × 4 = 1078 for the 8-bpp case above.
            long pixelDataOffset = 14L + dibHeaderSize + (colorTableEntryCount * 4L);
            // An offset that would point past the end of the combined file means the header fields
            // are inconsistent, so null is returned.
            if (pixelDataOffset > 14L + dib.Length)
                return null;

            // The new array is zero-filled. Only the BM signature, the total size at offset 2 and
            // the pixel offset at offset 10 are written, and the reserved bytes at 6–9 stay zero.
            // All values are little-endian, as BitConverter produces on the usual platforms.
            var bmp = new byte[14 + dib.Length];
            bmp[0] = 0x42;
            bmp[1] = 0x4D;
            Buffer.BlockCopy(BitConverter.GetBytes(bmp.Length), 0, bmp, 2, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((int)pixelDataOffset), 0, bmp, 10, 4);
            Buffer.BlockCopy(dib, 0, bmp, 14, dib.Length);
            return bmp;
        }

        /// <summary>
        /// Appends one wide, short page with red 32-point Arial text drawn at 72,72. The converters
        /// use it whenever an image page cannot be produced, so the PDF still has a page at that
        /// position.
        /// </summary>
        private void AddTextPageToPdf4NetPdfDocument(string text)
        {
            var _pdfPage = pdf4netPDFDocument.AddPage();
            _pdfPage.Width = 1700;
            _pdfPage.Height = 200;
            var _font = new System.Drawing.Font("Arial", 32, System.Drawing.FontStyle.Regular);
            var _examplefont = new O2S.Components.PDF4NET.Graphics.Fonts.TrueTypeFont(
                    _font, false, true);
            var _pdfPen = (O2S.Components.PDF4NET.Graphics.PDFPen)null;
            var _pdfBrush = new PDFBrush(
                new O2S.Components.PDF4NET.Graphics.PDFRgbColor(System.Drawing.Color.Red));
            _pdfPage.Canvas.DrawText(
                text, _examplefont, _pdfPen, _pdfBrush, 72, 72,
                0, O2S.Components.PDF4NET.Graphics.PDFTextAlign.Left);
        }

        /// <summary>
        /// The AutoCAD exchange format, converted like .dwg; and names of converted output files
        /// (PDF, HTML) whose extensions give the content type of the converted stream.
        /// </summary>
        public const string _AUTOCAD_DXF_FILE_TYPE = ".dxf";
        public const string ConvertedPdfFileName = "converted.pdf";
        public const string ConvertedHtmlFileName = "converted.html";

        /// <summary>
        /// Keeps only the file name without directory or extension: "C:\docs\report.docx" becomes
        /// "report.pdf". The SetFilePathAs methods below work the same way with their own
        /// extensions.
        /// </summary>
        private void SetFilePathAsPdf()
        {
            FilePath = Path.GetFileNameWithoutExtension(FilePath) + ".pdf";
        }

        private void SetFilePathAsHtml()
        {
            FilePath = Path.GetFileNameWithoutExtension(FilePath) + ".html";
        }

        private void SetFilePathAsJpeg()
        {
            FilePath = Path.GetFileNameWithoutExtension(FilePath) + ".jpg";
        }

        private void SetFilePathAsZip()
        {
            FilePath = Path.GetFileNameWithoutExtension(FilePath) + ".zip";
        }

        /// <summary>
        /// True only for an email converter whose message is still loaded and has at least one
        /// attachment. Other tool types, and a disposed converter, report false.
        /// </summary>
        public bool HasAttachments
        {
            get
            {
                if (_toolType != ToolType.AsEmailMailMailMessage || asEmailMailMailMessage == null)
                {
                    return false;
                }
                return asEmailMailMailMessage.Attachments.Count > 0;
            }
        }

        /// <summary>
        /// Encodes one GdPicture image into a memory stream and places it on a new PDF4NET page
        /// that is exactly the image's physical size.
        /// </summary>
        private void AddGdPictureImageToPdf4NetPDFDocument(GdPictureImaging gdImg, int imageId)
        {
            // Write to memory stream
            using (var imgDataStream = new MemoryStream())
            {
                // Bitonal images are saved as TIFF with compression parameter 4. Every other image
                // is saved as JPEG with quality 90. A bad status from either save raises the
                // general conversion exception.
                if (gdImg.IsBitonal(imageId))
                {
                    // bitonal images are written in TIF/G4 format
                    var _stat = gdImg.SaveAsStream(imageId, imgDataStream, DocumentFormat.DocumentFormatTIFF, 4);
                    if (_stat != GdPictureStatus.OK)
                        throw new Exception(Resources.fileconverter_generalconversionexception);
                }
                else
                {
                    var _stat = gdImg.SaveAsStream(imageId, imgDataStream, DocumentFormat.DocumentFormatJPEG, 90);
                    if (_stat != GdPictureStatus.OK)
                        throw new Exception(Resources.fileconverter_generalconversionexception);
                }
                // The stream is rewound so that DrawImage reads the encoded image from its first
                // byte.
                imgDataStream.Position = 0;
                var imageWidth = gdImg.GetWidth(imageId);
                var imageHeight = gdImg.GetHeight(imageId);
                var imageResolution = gdImg.GetHorizontalResolution(imageId);
                var _pdfPage = pdf4netPDFDocument.AddPage();
                // Page size in points comes from pixels divided by horizontal DPI. Example: 2550 ×
                // 3300 pixels at 300 DPI is 8.5 × 11 inches, which is 612 × 792 points. The
                // horizontal resolution is used for both directions.
                var _width = InchesToPoints(imageWidth / imageResolution);
                var _height = InchesToPoints(imageHeight / imageResolution);
                _pdfPage.Width = _width;
                _pdfPage.Height = _height;
                _pdfPage.Canvas.DrawImage(imgDataStream, 0, 0, _width, _height, 0, O2S.Components.PDF4NET.Graphics.Shapes.PDFKeepAspectRatio.NoWrapUseHeight);
            }
        }

        /// <summary>
        /// Uses 72 points per inch, the PDF unit.
        /// </summary>
        private float InchesToPoints(float inches)
        {
            return inches * 72;
        }

        /// <summary>
        /// An image id of 0 is taken to mean nothing was created, so only a non-zero id is
        /// released. The release runs even when imageHandler throws, and the handler's exception
        /// still reaches the caller.
        /// </summary>
        public void LoadImageFromBytesSafe(GdPictureImaging gdImg, byte[] imageData, Action<GdPictureImaging, int> imageHandler)
        {
            int imageId = 0;
            try
            {
                // create image from data
                imageId = gdImg.CreateGdPictureImageFromByteArray(imageData);
                // call inner handler
                imageHandler(gdImg, imageId);
            }
            finally
            {
                // make sure image was released
                if (imageId != 0)
                    gdImg.ReleaseGdPictureImage(imageId);
            }
        }

        /// <summary>
        /// Passes straight through to TryGetConvertedFileStream with the same temp folder.
        /// </summary>
        public MemoryStream TryGetConvertedFileStreamForBrowser(string tempFolderPath)
        {
            return TryGetConvertedFileStream(tempFolderPath);
        }

        /// <summary>
        /// Saves the loaded document into a new MemoryStream chosen by _toolType. Returns null when
        /// the license is flagged expired, and an empty stream for ToolType.None. The stream is
        /// returned without rewinding, so its position may be at the end. Callers should use
        /// WriteTo or ToArray, or seek to 0, before reading. On any failure the whole converter and
        /// the stream are disposed and the exception is rethrown, so the instance is unusable
        /// afterwards.
        /// </summary>
        public MemoryStream TryGetConvertedFileStream(string tempFolderPath = null)
        {
            if (_licenseIsExpired)
            {
                return null;
            }

            var _ms = new MemoryStream();
            try
            {
                switch (_toolType)
                {
                    case ToolType.PreRenderedPdfFile:
                        // The external renderer produced a ready PDF; stream its bytes as the
                        // export result.
                        using (FileStream preRenderedDoc = File.OpenRead(_preRenderedPdfPath))
                        {
                            preRenderedDoc.CopyTo(_ms);
                        }
                        break;
                    case ToolType.WordsDocument:
                        // For thumbnails only the first page is saved. Otherwise the whole
                        // document is saved.
                        var wordsPdfSaveOptions = new Aspose.Words.Saving.PdfSaveOptions();
                        if (_isThumbnailGeneration)
                            wordsPdfSaveOptions.PageCount = 1;
                        asWordsDocument.Save(_ms, wordsPdfSaveOptions);
                        break;
                    case ToolType.CellsWorkbook:
                        var cellsPdfSaveOptions = new Aspose.Cells.PdfSaveOptions();
                        if (_isThumbnailGeneration)
                            cellsPdfSaveOptions.PageCount = 1;
                        asCellsWorkbook.Save(_ms, cellsPdfSaveOptions);
                        break;
                    case ToolType.AsEmailMailMailMessage:
                        // check if we need to get a zip file of the attachments
                        if (_isGetEmailAttachments && !string.IsNullOrEmpty(tempFolderPath))
                        {
                            if (asEmailMailMailMessage.Attachments.Count > 0)
                            {
                                var _zip = new Chilkat.Zip();
                                var _success = _zip.UnlockComponent("CHILKAT-UNLOCK-CODE-PLACEHOLDER");
                                // Chilkat is pointed at the caller's temp folder for its working
                                // files. The zip itself is built in memory and read back with
                                // WriteToMemory.
                                _zip.TempDir = tempFolderPath;
                                var _zipFileName = "attachments_" + Guid.NewGuid().ToString() + ".zip";
                                var _success2 = _zip.NewZip(_zipFileName);

                                foreach (Aspose.Email.Attachment _attachment in asEmailMailMailMessage.Attachments)
                                {
                                    using (MemoryStream _attachmentMs = new MemoryStream())
                                    {
                                        // Each attachment is saved to memory and appended under
                                        // its own attachment name.
                                        _attachment.Save(_attachmentMs);
                                        _success2 = _zip.AppendData(_attachment.Name, _attachmentMs.ToArray());
                                    }
                                }

                                // get zip file memory stream
                                var _zipMemoryStreamBuff = _zip.WriteToMemory();

                                // Nothing is written when WriteToMemory returns null or an empty
                                // buffer, so a failed zip shows up to the caller as an empty
                                // stream.
                                if (_zipMemoryStreamBuff != null && _zipMemoryStreamBuff.Length > 0)
                                    _ms.Write(_zipMemoryStreamBuff, 0, _zipMemoryStreamBuff.Length);

                                _zip.CloseZip();

                                _zip.Dispose();
                            }
                        }
                        else if(_isThumbnailGeneration)
                        {
                            // The thumbnail is made in two steps: the message is rendered as
                            // MHTML, then loaded by Words and saved as a one-page PDF. This relies
                            // on the Words license applied in Init for this case.
                            var _mhtmlMs = new MemoryStream();
                            asEmailMailMailMessage.Save(_mhtmlMs, new Aspose.Email.MhtSaveOptions { MailMessageSaveType = MailMessageSaveType.MHtmlFormat });
                            _mhtmlMs.Position = 0;
                            var _lo = new Aspose.Words.LoadOptions { LoadFormat = Aspose.Words.LoadFormat.Mhtml };
                            var _doc = new Aspose.Words.Document(_mhtmlMs, _lo);
                            var _doc_PdfOptions = new Aspose.Words.Saving.PdfSaveOptions();
                            _doc_PdfOptions.PageCount = 1;
                            _doc.Save(_ms, _doc_PdfOptions);
                        }
                        else
                        {
                            asEmailMailMailMessage.Save(_ms, new Aspose.Email.HtmlSaveOptions { MailMessageSaveType = MailMessageSaveType.HtmlFormat });
                        }
                        break;
                    case ToolType.SlidesPresentation:
                        if (_isThumbnailGeneration)
                            asSlidesPresentation.Save(_ms, new int[] { 1 }, Aspose.Slides.Export.SaveFormat.Pdf);
                        else
                            asSlidesPresentation.Save(_ms, Aspose.Slides.Export.SaveFormat.Pdf);
                        break;
                    case ToolType.DiagramDiagram:
                        var visioPdfSaveOptions = new Aspose.Diagram.Saving.PdfSaveOptions();
                        if (_isThumbnailGeneration)
                            visioPdfSaveOptions.PageCount = 1;
                        asDiagramDiagram.Save(_ms, visioPdfSaveOptions);
                        break;
                    case ToolType.TasksProject:
                        // Project exports have no page limit, even for thumbnails.
                        var projectPdfSaveOptions = new Aspose.Tasks.Saving.PdfSaveOptions();
                        asTasksProject.Save(_ms, projectPdfSaveOptions);
                        break;
                    case ToolType.CADImage:
                        // The rasterization options set up in Init are attached here as the vector
                        // rasterization options, so page size, centering and fit-to-page take
                        // effect at save time.
                        Aspose.CAD.ImageOptionsBase _saveOptions = new Aspose.CAD.ImageOptions.PdfOptions();
                        ((Aspose.CAD.ImageOptions.PdfOptions)_saveOptions).VectorRasterizationOptions = asCADImageRasterizationOptions;
                        asCADImage.Save(_ms, _saveOptions);
                        break;
                    case ToolType.PDFDocument:
                        // Covers TIFF pages, vector CAD previews and the CAD fallback pages built
                        // during Init.
                        pdf4netPDFDocument.Save(_ms);
                        break;
                }
            }
            catch
            {
                // The converter is disposed first, then the partly written stream. The original
                // exception is then rethrown unchanged.
                Dispose();
                try
                {
                    _ms.Close();
                    _ms.Dispose();
                }
                catch { /* EMPTY */ }
                throw;
            }
            return _ms;
        }

        /// <summary>
        /// Static email-to-PDF path used by the conversion helpers: the message is rendered as
        /// MHTML with its header and full addresses, then Words saves that MHTML as a PDF at
        /// outputFile. One license stream serves both libraries and is rewound between them.
        /// Returns true on success; every failure throws.
        /// </summary>
        private static bool ConvertEmailToPdf(string inputfile, string outputFile)
        {
            using (var licenseStream = Licensing.GetLicenseStream())
            {
                // set license for Email
                var _licenseMail = new Aspose.Email.License();
                _licenseMail.SetLicense(licenseStream);

                // Load message
                using (var _mailMessage = Aspose.Email.MailMessage.Load(inputfile))
                {
                    // Setup the saving options
                    _mailMessage.TimeZoneOffset = System.TimeZone.CurrentTimeZone.GetUtcOffset(_mailMessage.Date);

                    // Inline images are kept in the MHTML, so they appear in the PDF.
                    var _saveOptions = new Aspose.Email.MhtSaveOptions { SkipInlineImages = false };
                    _saveOptions.MhtFormatOptions = MhtFormatOptions.WriteHeader | MhtFormatOptions.WriteCompleteEmailAddress;

                    using (var _mhtmlMemoryStream = new System.IO.MemoryStream())
                    {
                        // Save the output
                        _mailMessage.Save(_mhtmlMemoryStream, _saveOptions);

                        _mhtmlMemoryStream.Position = 0;

                        // set license for Words
                        var _licenseWords = new Aspose.Words.License();
                        // licenseStream position needs to be reset to 0
                        licenseStream.Position = 0;
                        _licenseWords.SetLicense(licenseStream);

                        // load
                        var _loadOptions = new Aspose.Words.LoadOptions { LoadFormat = Aspose.Words.LoadFormat.Mhtml };

                        // convert
                        var _doc = new Aspose.Words.Document(_mhtmlMemoryStream, _loadOptions);
                        _doc.Save(outputFile, Aspose.Words.SaveFormat.Pdf);
                    }
                }
            }
            return true;

        }
    
        #endregion Members
    
        #region Operations
    
            #region Disposal
        
                /// <summary>
                /// Thrown by the static helpers for an extension they do not handle. It carries no
                /// message.
                /// </summary>
                public class FileTypeNotSupportedException : Exception
                {
                    public FileTypeNotSupportedException()
                    {
                    }
                }

                /// <summary>
                /// Public dispose: releases everything and suppresses the finalizer, which would
                /// otherwise run Dispose(false) later.
                /// </summary>
                public void Dispose()
                {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                }

                /// <summary>
                /// Deletes the adopted temporary PDF first, then releases only the field selected
                /// by _toolType. Words, Diagram, ThreeD and Project objects are only dereferenced,
                /// while the others are disposed with errors swallowed. Each field is nulled
                /// afterwards, so a second call finds nothing left to release.
                /// </summary>
                public void Dispose(bool disposing)
                {
                    if (_preRenderedPdfPath != null)
                    {
                        try
                        {
                            if (File.Exists(_preRenderedPdfPath))
                                File.Delete(_preRenderedPdfPath);
                        }
                        catch { /* EMPTY */ }
                        _preRenderedPdfPath = null;
                    }

                    switch (_toolType)
                    {
                        case ToolType.None:
                            break;
                        case ToolType.WordsDocument:
                            asWordsDocument = null;
                            break;
                        case ToolType.CellsWorkbook:
                            try
                            {
                                asCellsWorkbook?.Dispose();
                            }
                            catch { /* EMPTY */ }
                            asCellsWorkbook = null;
                            break;
                        case ToolType.AsEmailMailMailMessage:
                            try
                            {
                                asEmailMailMailMessage?.Dispose();
                            }
                            catch { /* EMPTY */ }
                            asEmailMailMailMessage = null;
                            break;
                        case ToolType.SlidesPresentation:
                            try
                            {
                                asSlidesPresentation?.Dispose();
                            }
                            catch { /* EMPTY */ }
                            asSlidesPresentation = null;
                            break;
                        case ToolType.DiagramDiagram:
                            asDiagramDiagram = null;
                            break;
                        case ToolType.ThreeDScene:
                            asThreeDScene = null;
                            break;
                        case ToolType.TasksProject:
                            asTasksProject = null;
                            break;
                        case ToolType.CADImage:
                            try
                            {
                                asCADImage?.Dispose();
                            }
                            catch { /* EMPTY */ }
                            asCADImage = null;
                            break;
                        case ToolType.PDFDocument:
                            try
                            {
                                pdf4netPDFDocument?.Dispose();
                            }
                            catch { /* EMPTY */ }
                            pdf4netPDFDocument = null;
                            break;
                    }
                }

            #endregion Disposal
        
            #region Static Functions
        
                /// <summary>
                /// Writes baseFileName + ".pdf" into destinationDirectory and returns that full
                /// path.
                /// </summary>
                public static string ConvertFileToPdf(string baseFileName, string docPath, string destinationDirectory, Action<Exception> eventLoggerAction = null)
                {
                    ConvertFileToPdfPngsInternal(baseFileName, docPath, destinationDirectory, true, null, out string pdfPath, eventLoggerAction);
                    return pdfPath;
                }

                /// <summary>
                /// Renders the document page by page to PNGs through handlePage. The intermediate
                /// PDF is deleted afterwards.
                /// </summary>
                public static void ConvertFileToPngs(string baseFileName, string docPath, string destinationDirectory, PdfSplitter.HandlePageDelegate handlePage, Action<Exception> eventLoggerAction = null)
                {
                    ConvertFileToPdfPngsInternal(baseFileName, docPath, destinationDirectory, false, handlePage, out string pdfPath, eventLoggerAction);
                }

                /// <summary>
                /// Shared body of the two public helpers. Office, CAD and TIFF files go through a
                /// FileConverter instance, PDFs are copied or split directly, and email goes
                /// through ConvertEmailToPdf. pdfPath comes back as the written PDF path, or null
                /// once the intermediate PDF has been deleted in PNG mode.
                /// </summary>
                private static void ConvertFileToPdfPngsInternal(string baseFileName, string docPath, string destinationDirectory, bool toPdf, PdfSplitter.HandlePageDelegate handlePage, out string pdfPath, Action<Exception> eventLoggerAction = null)
                {
                    if (!IsFileExtensionSupported(docPath))
                        throw new FileTypeNotSupportedException();

                    // determine whether we want to switch the image channel to color (or greyscale)
                    var _colorIfPossible = !toPdf;

                    // final pdf path
                    pdfPath = Path.Combine(destinationDirectory, baseFileName + ".pdf");

                    // handle each file type
                    var ext = Path.GetExtension(docPath).ToLowerInvariant();
                    switch (ext)
                    {
                        // Office, CAD and TIFF files are loaded by a converter instance whose
                        // export is already PDF.
                        case ".doc":
                        case ".xls":
                        case ".ppt":
                        case ".vsd":
                        case ".dwg":
                        case ".dxf":
                        case ".tif":
                        case ".docx":
                        case ".xlsx":
                        case ".xlsm":
                        case ".pptx":
                        case ".tiff":
                            {
                                // create a civerter file
                                MemoryStream _ms = null;
                                try
                                {
                                    // Both converter flags are false, so the full document is
                                    // exported. destinationDirectory is passed as the temp folder,
                                    // but only the email attachments path reads it, and email
                                    // never reaches this branch.
                                    using (var file = new FileConverter(docPath, false, false, eventLoggerAction))
                                    {
                                        // convert to stream                                
                                        _ms = file.TryGetConvertedFileStreamForBrowser(destinationDirectory);
                                    }
                                }
                                catch
                                {
                                    // Any failure while constructing or exporting collapses into a
                                    // null stream. It is then reported by the single exception
                                    // below.
                                    _ms = null;
                                }

                                if (_ms == null || _ms.Length == 0)
                                    throw new Exception(Resources.exception_CannotDetermineDocument);

                                // write stream to a pdf file and close the file. We wait until after file is closed to split
                                using (var fileStream = new FileStream(pdfPath, FileMode.Create, FileAccess.ReadWrite))
                                {
                                    // WriteTo copies the whole buffer whatever the stream's
                                    // position, so the unrewound export stream is written in full.
                                    _ms.WriteTo(fileStream);
                                }

                                // close memory stream
                                _ms.Close();
                                _ms.Dispose();

                                // In PNG mode the finished PDF is split into colour PNG pages.
                                // pdfPath is cleared only if the PDF could be deleted, so a failed
                                // delete leaves the path reported.
                                if (toPdf == false)
                                {
                                    // the file converter exports pdf, so split it
                                    using (var splitter = new PdfSplitter(pdfPath))
                                        splitter.SplitToColorPng(handlePage, _colorIfPossible);
                                    // delete pdf
                                    try
                                    {
                                        File.Delete(pdfPath);
                                        pdfPath = null;
                                    }
                                    catch { /* EMPTY */ }
                                }
                            }
                            break;
                        case ".pdf":
                            {
                                // could be a tif embedded in a pdf, which must be sent to handlePage one
                                // page at a time (otherwise we end up with one pdf page per TIF, and an
                                // incorrect page count)
                                if (toPdf == false)
                                {
                                    // A source PDF is split directly from docPath. Nothing is
                                    // written to destinationDirectory.
                                    using (var splitter = new PdfSplitter(docPath))
                                        splitter.SplitToColorPng(handlePage, _colorIfPossible);
                                    pdfPath = null;
                                }
                                else
                                {
                                    // In PDF mode the source is copied to the target name, and an
                                    // existing file there is overwritten.
                                    File.Copy(docPath, pdfPath, true);
                                }
                            }
                            break;
                        case ".msg":
                        case ".eml":
                            {
                                // Email is written as a PDF in both modes. handlePage is not
                                // called here, and pdfPath stays set.
                                ConvertEmailToPdf(docPath, pdfPath);
                            }
                            break;
                        default:
                            throw new FileTypeNotSupportedException();
                    }
                }

                /// <summary>
                /// Case-insensitive check against 15 extensions. A path with no extension yields an
                /// empty string and returns false.
                /// </summary>
                public static bool IsFileExtensionSupported(string filePath)
                {
                    // exit if file not supported
                    var _ext = Path.GetExtension(filePath).ToLowerInvariant();
                    switch (_ext)
                    {
                        case ".doc":
                        case ".xls":
                        case ".ppt":
                        case ".vsd":
                        case ".msg":
                        case ".dwg":
                        case ".dxf":
                        case ".tif":
                        case ".pdf":
                        case ".eml":
                        case ".docx":
                        case ".xlsx":
                        case ".xlsm":
                        case ".pptx":
                        case ".tiff":
                            return true;
                    }
                    return false;
                }

                /// <summary>
                /// Opens a PDF4NET PDFDocument in up to three attempts: directly from the path,
                /// then from a copy re-saved by PdfSharp, then from a copy re-saved by Aspose.Pdf.
                /// Only the last attempt's exception reaches the caller.
                /// </summary>
                public static PDFDocument OpenPdfDocumentWithRepair(string pdfFilePath)
                {
                    try
                    {
                        return new PDFDocument(pdfFilePath);
                    }
                    catch
                    {
                        // try with pdf sharp
                        try
                        {
                            Action _callbackAfterDisposingStream = null;
                            try
                            {
                                using (var pdfStream = GetPDFSharpStreamFromFilePathOrStream(pdfFilePath, out _callbackAfterDisposingStream))
                                {
                                    return new PDFDocument(pdfStream);
                                }
                            }
                            finally
                            {
                                // The cleanup callback runs after the using block has closed the
                                // stream, so a temporary repaired file is no longer open when it
                                // is deleted.
                                _callbackAfterDisposingStream?.Invoke();
                            }
                        }
                        catch
                        {
                            // nope, try aspose
                            Action _callbackAfterDisposingStream2 = null;
                            try
                            {
                                using (var pdfStream = GetAsposePdfStreamFromFilePathOrStream(pdfFilePath, out _callbackAfterDisposingStream2))
                                {
                                    return new PDFDocument(pdfStream);
                                }
                            }
                            finally
                            {
                                _callbackAfterDisposingStream2?.Invoke();
                            }
                        }
                    }
                }

                public static PDFFile OpenPdfFileWithRepair(string pdfFilePath)
                {
                    return OpenPdfFileOrStreamWithRepair(pdfFilePath);
                }

                public static PDFFile OpenPdfFileWithRepair(Stream pdfFileStream)
                {
                    return OpenPdfFileOrStreamWithRepair(pdfFileStream);
                }

                /// <summary>
                /// Accepts only a Stream or a string path. Any other type throws, and the same type
                /// check in both repair helpers throws again, so the caller receives that error.
                /// Attempts run in order: PDF4NET, then PdfSharp repair, then Aspose.Pdf repair.
                /// </summary>
                private static PDFFile OpenPdfFileOrStreamWithRepair(object pdfSource)
                {
                    try
                    {
                        if (pdfSource is Stream)
                        {
                            return PDFFile.FromStream(pdfSource as Stream);
                        }
                        else if (pdfSource is string)
                        {
                            return PDFFile.FromFile(pdfSource as string);
                        }
                        else
                        {
                            throw new Exception("Expected Stream or FilePath");
                        }
                    }
                    catch
                    {
                        // try with pdf sharp
                        try
                        {
                            Action _callbackAfterDisposingStream = null;
                            try
                            {
                                using (var pdfStream = GetPDFSharpStreamFromFilePathOrStream(pdfSource, out _callbackAfterDisposingStream))
                                {
                                    return PDFFile.FromStream(pdfStream);
                                }
                            }
                            finally
                            {
                                _callbackAfterDisposingStream?.Invoke();
                            }
                        }
                        catch
                        {
                            // nope, try aspose pdf
                            Action _callbackAfterDisposingStream2 = null;
                            try
                            {
                                using (var pdfStream = GetAsposePdfStreamFromFilePathOrStream(pdfSource, out _callbackAfterDisposingStream2))
                                {
                                    return PDFFile.FromStream(pdfStream);
                                }
                            }
                            finally
                            {
                                _callbackAfterDisposingStream2?.Invoke();
                            }
                        }
                    }
                }

                /// <summary>
                /// Re-saves the PDF through PdfSharp and returns a readable stream of the re-saved
                /// copy. File paths over 25 MB are re-saved to a temporary file and opened
                /// read-only, and the out callback deletes that file. Stream sources, and smaller
                /// files, stay in memory at position 0 with a null callback. The PdfSharp document
                /// is disposed in every case, and the returned stream does not depend on it.
                /// </summary>
                private static Stream GetPDFSharpStreamFromFilePathOrStream(object pdfSource, out Action callbackAfterDisposingStream)
                {
                    // for large files, we want to write the stream back to disk
                    var _writeBackToDisk = pdfSource is string && WritePdfToDiskAfterRepairing(pdfSource as string);

                    Stream _pdfSharpStream = null;
                    string _tempRepairedPdfPath = null;

                    PdfSharp.Pdf.PdfDocument pdfSharpDocument = null;
                    try
                    {
                        if (pdfSource is Stream)
                        {
                            pdfSharpDocument = PdfSharp.Pdf.IO.PdfReader.Open(pdfSource as Stream);
                        }
                        else if (pdfSource is string)
                        {
                            pdfSharpDocument = PdfSharp.Pdf.IO.PdfReader.Open(pdfSource as string);
                        }
                        else
                        {
                            throw new Exception("Expected Stream or FilePath");
                        }

                        // if we are writing back to disk, open file from disk as a stream
                        if (_writeBackToDisk)
                        {
                            _tempRepairedPdfPath = Path.GetTempFileName();
                            pdfSharpDocument.Save(_tempRepairedPdfPath);
                            _pdfSharpStream = File.OpenRead(_tempRepairedPdfPath);
                            callbackAfterDisposingStream = () =>
                            {
                                try { File.Delete(_tempRepairedPdfPath); }
                                catch { /* EMPTY */ }
                            };
                        }
                        else
                        {
                            _pdfSharpStream = new MemoryStream();
                            // The false argument keeps the MemoryStream open after saving, so it
                            // can be rewound and returned.
                            pdfSharpDocument.Save(_pdfSharpStream, false);
                            _pdfSharpStream.Position = 0;
                            callbackAfterDisposingStream = null;
                        }
                    }
                    finally
                    {
                        pdfSharpDocument?.Dispose();
                    }
                    return _pdfSharpStream;
                }

                /// <summary>
                /// Same repair as the PdfSharp helper, using Aspose.Pdf after applying the embedded
                /// license: large file paths go through a temporary file with a delete callback,
                /// and everything else stays in memory at position 0.
                /// </summary>
                private static Stream GetAsposePdfStreamFromFilePathOrStream(object pdfSource, out Action callbackAfterDisposingStream)
                {
                    using (var licenseStream = FileConverter.Licensing.GetLicenseStream())
                    {
                        // license aspose
                        var _license = new Aspose.Pdf.License();
                        _license.SetLicense(licenseStream);

                        // for large files, we want to write the stream back to disk
                        var _writeBackToDisk = pdfSource is string && WritePdfToDiskAfterRepairing(pdfSource as string);

                        Stream _asposeStream = null;
                        string _tempRepairedPdfPath = null;

                        Aspose.Pdf.Document asposePdfDocument = null;
                        try
                        {
                            if (pdfSource is Stream)
                            {
                                asposePdfDocument = new Aspose.Pdf.Document(pdfSource as Stream);
                            }
                            else if (pdfSource is string)
                            {
                                asposePdfDocument = new Aspose.Pdf.Document(pdfSource as string);
                            }
                            else
                            {
                                throw new Exception("Expected Stream or FilePath");
                            }

                            // if we are writing back to disk, open file from disk as a stream
                            if (_writeBackToDisk)
                            {
                                _tempRepairedPdfPath = Path.GetTempFileName();
                                asposePdfDocument.Save(_tempRepairedPdfPath);
                                _asposeStream = File.OpenRead(_tempRepairedPdfPath);
                                callbackAfterDisposingStream = () =>
                                {
                                    try { File.Delete(_tempRepairedPdfPath); }
                                    catch { /* EMPTY */ }
                                };
                            }
                            else
                            {
                                _asposeStream = new MemoryStream();
                                asposePdfDocument.Save(_asposeStream);
                                _asposeStream.Position = 0;
                                callbackAfterDisposingStream = null;
                            }
                        }
                        finally
                        {
                            asposePdfDocument?.Dispose();
                        }
                        return _asposeStream;
                    }                    
                }

                /// <summary>
                /// True when the file is strictly larger than 25 × 1024 × 1024 = 26,214,400 bytes.
                /// An exactly 25 MB file stays in memory.
                /// </summary>
                private static bool WritePdfToDiskAfterRepairing(string pdfSource)
                {
                    const int _twentyFiveMb = 1024 * 1024 * 25;
                    return new FileInfo(pdfSource).Length > _twentyFiveMb;
                }

            #endregion Static Functions
        
            #region Licensing

                /// <summary>
                /// Supplies the license data every Aspose call in this class uses, read from a
                /// resource embedded in this assembly.
                /// </summary>
                internal static class Licensing
                {
                    private static readonly string _licenseEmbeddedResourcePath = "Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion.Aspose.Total.lic";

                    /// <summary>
                    /// Returns a new MemoryStream copy of the embedded license at position 0, and
                    /// the caller must dispose it. If the copy fails, the buffer is disposed and
                    /// the exception is rethrown.
                    /// </summary>
                    public static Stream GetLicenseStream(byte[] asposeXmlLicenseData = null)
                    {
                        // we have to copy this to a memory stream because aspose needs a 
                        // stream that supports custom seeking
                        MemoryStream _ms = new MemoryStream();
                        try
                        {
                            var _thisAssembly = Assembly.GetExecutingAssembly();
                            using (var _resourceStream = _thisAssembly.GetManifestResourceStream(_licenseEmbeddedResourcePath))
                            {
                                _resourceStream.CopyTo(_ms);
                            }
                        }
                        catch
                        {
                            if (_ms != null)
                            {
                                _ms.Close();
                                _ms.Dispose();
                            }
                            throw;
                        }

                        _ms.Position = 0;

                        return _ms;
                    }

                    /// <summary>
                    /// Reads the license XML and returns its expiry date. A missing LicenseExpiry
                    /// node yields DateTime.MaxValue. An empty node, or any error, yields null, and
                    /// errors are reported only when eventLoggerAction is given.
                    /// </summary>
                    public static DateTime? GetLicenseExpiry(byte[] asposeXmlLicenseData = null, Action<Exception> eventLoggerAction = null)
                    {
                        // we are going to load the XML doc and select the expiration date
                        try
                        {
                            using (var licenseStream = GetLicenseStream(asposeXmlLicenseData))
                            {
                                var _licenseXmlDoc = new XmlDocument();
                                // The stream is rewound again before loading. DTDs are ignored
                                // rather than processed while the license XML is read.
                                licenseStream.Position = 0;
                                _licenseXmlDoc.Load(XmlReader.Create(licenseStream,
                                                                   new XmlReaderSettings
                                                                   {
                                                                       DtdProcessing = DtdProcessing.Ignore
                                                                   }));

                                var _expirationDateXml = _licenseXmlDoc.DocumentElement.SelectSingleNode("/License/Data/LicenseExpiry");
                                if (_expirationDateXml == null)
                                {
                                    // license with no expiration
                                    return DateTime.MaxValue;
                                }
                                else if (!String.IsNullOrEmpty(_expirationDateXml.InnerText))
                                {
                                    // The expiry text must be exactly eight digits: year, month,
                                    // then day, parsed with the invariant culture. Any other text
                                    // throws, which the catch turns into null.
                                    return DateTime.ParseExact(_expirationDateXml.InnerText, "yyyyMMdd", CultureInfo.InvariantCulture);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // fail silently if log action not provided as this is a static class and the consuming app may not have initialized the LogHelper (or a log action)
                            if (eventLoggerAction != null)
                            {
                                String _loginMessage = "Imaging.FileConversion.FileConverter.Licensing.CheckLicense failed: " + ex.Message;
                                eventLoggerAction(new Exception(_loginMessage));
                            }
                        }

                        return null;
                    }
                }
        
            #endregion Licensing
        
        #endregion Operations

        #region Variables

        /// <summary>
        /// Records which loaded object a converter holds. Both the export switch and the dispose
        /// switch branch on it.
        /// </summary>
        private enum ToolType
        {
            None,
            WordsDocument,
            CellsWorkbook,
            AsEmailMailMailMessage,
            SlidesPresentation,
            DiagramDiagram,
            ThreeDScene,
            CADImage,
            PDFDocument,
            TasksProject,
            PreRenderedPdfFile
        }

        /// <summary>
        /// Starts as None, the default enum value, until Init picks a tool.
        /// </summary>
        private ToolType _toolType;

        /// <summary>
        /// When true, Init loads nothing and TryGetConvertedFileStream returns null.
        /// </summary>
        private bool _licenseIsExpired;

        //  Aspose Documents
        private Aspose.Words.Document asWordsDocument;
        private Aspose.Cells.Workbook asCellsWorkbook;
        private Aspose.Email.MailMessage asEmailMailMailMessage;
        private Aspose.Slides.Presentation asSlidesPresentation;
        private Aspose.Diagram.Diagram asDiagramDiagram;
        private Aspose.ThreeD.Scene asThreeDScene;
        private Aspose.Tasks.Project asTasksProject;
        //  Images
        private Aspose.CAD.Image asCADImage;
        /// <summary>
        /// Set only together with asCADImage in Init, and attached to the PDF options when that
        /// image is exported.
        /// </summary>
        private Aspose.CAD.ImageOptions.CadRasterizationOptions asCADImageRasterizationOptions;
        //
        private O2S.Components.PDF4NET.PDFDocument pdf4netPDFDocument;

        // A ready-made PDF (e.g. produced by the out-of-process CAD renderer). When set,
        // the stream is sourced from this file instead of a converter tool.
        private string _preRenderedPdfPath;

        /// <summary>
        /// Limits the wait for the external CAD renderer to 120000 ms, two minutes. After that the
        /// process is killed and the built-in renderers are used.
        /// </summary>
        private const int ExternalCadRenderTimeoutMs = 120000;

        #endregion Variables
    }
}
