/*
 * Renders QCard records as letter-size PDF cover pages, either one card or a packet of cards, and
 * writes them to a stream the caller supplies. Both public entry points build a document through
 * CreatePDF, create one set of Arial fonts plus a shared pen and brush, and pass them to
 * CreateQCardPage for each card. CreateQCardPage draws the fixed header pieces, then picks a title
 * and a body drawer from the card's action and coding time. Layout is worked in inches from the
 * top-left corner and converted to PDF points at 72 per inch through the two helpers at the end.
 * When a stop or system-stop card is requested, a recursive call renders it into a memory stream
 * and its first page is copied onto the end of the output.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.PDFFile;
using O2S.Components.PDF4NET.Graphics;
using O2S.Components.PDF4NET.Graphics.Fonts;
using O2S.Components.PDF4NET.Graphics.Shapes;
using O2S.Components.PDF4NET.Graphics.Barcodes;
using O2S.Components.PDF4NET.Actions;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.BusinessObjects.Properties;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Holds no state apart from the fixed page margin, so one instance can render any number of
    /// documents; each call creates and disposes its own fonts and document.
    /// </summary>
    public class QCardPdf
    {
        /// <summary>
        /// Margin in inches used on all four sides. 0.75 in is 54 points, so on a 612 x 792 point
        /// letter page the drawable width runs from 54 to 558 points.
        /// </summary>
        private readonly float _qcardPageBorder = 0.75F;

        /// <summary>
        /// Row collected during the first pass of AddApprovalProcessesToQCardPdf, so the second
        /// pass can draw the rows once the widest group name is known.
        /// </summary>
        private class APGroupInfo
        {
            public Guid Id = Guid.Empty;
            public string GroupName = "";
            public string MemberName = "";
            public APGroupInfo(Guid id, string groupName, string memberName)
            {
                this.Id = id;
                this.GroupName = groupName;
                this.MemberName = memberName;
            }
        }

        /// <summary>
        /// Writes a one-card PDF to outputStream: the card's own page first, then a copy of the
        /// stop card page as the last page if stopQCard is Stop or SystemStop and that reserved
        /// card loads. Any other stopQCard value, or null, adds nothing. The stream is written to
        /// here but not closed.
        /// </summary>
        public void CreateQCardPdf(QCard qcard, Stream outputStream, QCardReserved? stopQCard, AutoPrintQCardOnOpen printOnOpenSetting)
        {
            // Create the PDF
            PDFDocument pdfDoc = CreatePDF(printOnOpenSetting);
            
            // Create the graphics engine
            GdImage gdImage = new GdImage(null);
            
            // Create the fonts
            System.Drawing.Font fontCodeText = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular);
            // Each System.Drawing font is wrapped for the PDF library and the wrapper goes to the
            // drawing methods; the GDI+ font is kept in a local so it can be disposed after
            // saving.
            TrueTypeFont ttfBarcodeText = new TrueTypeFont(fontCodeText, false, true);
            
            // 10 pt regular, used for the user and catalog lines at the top left.
            System.Drawing.Font fontUserCatalog = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular);
            TrueTypeFont ttfUserCatalog = new TrueTypeFont(fontUserCatalog, false, true);
            
            // 13 pt italic, used for the title drawn right-aligned at the top right margin.
            System.Drawing.Font fontQCardTitle = new System.Drawing.Font("Arial", 13, System.Drawing.FontStyle.Italic);
            TrueTypeFont ttfQCardTitle = new TrueTypeFont(fontQCardTitle, false, true);
            
            // 14 pt bold, used for body headings, single-line body text and the fixed page count
            // line.
            System.Drawing.Font fontBodyHeading = new System.Drawing.Font("Arial", 14, System.Drawing.FontStyle.Bold);
            TrueTypeFont ttfBodyHeading = new TrueTypeFont(fontBodyHeading, false, true);
            
            // 10 pt bold for field and approval group names. Its Size also sets the row height in
            // both lists: 1.2 x 10 / 72 = 0.1667 in.
            System.Drawing.Font fontFieldName = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold);
            TrueTypeFont ttfFieldName = new TrueTypeFont(fontFieldName, false, true);
            
            // 10 pt regular for field and approval values.
            System.Drawing.Font fontFieldValue = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular);
            TrueTypeFont ttfFieldValue = new TrueTypeFont(fontFieldValue, false, true);
            
            // create a pen and brush for drawing (common to all drawing operations)
            PDFPen pen = null;
            // One null pen and one black brush are shared by every draw call on every page.
            PDFBrush brush = new PDFBrush(new PDFRgbColor(System.Drawing.Color.Black));
            
            // Create the main qcard
            CreateQCardPage(qcard, pdfDoc, gdImage, qcard.QCardVersion, qcard.Barcode, ttfBarcodeText, ttfUserCatalog, ttfQCardTitle, ttfBodyHeading, ttfFieldName, ttfFieldValue, pen, brush);
            
            // If it's a stop qcard, add the STOP qcard
            if (stopQCard.HasValue)
            {
                // Only the two stop reservations add a page; other reserved values fall through,
                // and the output then holds just the main card.
                if (stopQCard.Value == QCardReserved.Stop || stopQCard.Value == QCardReserved.SystemStop)
                {
                    // Load the STOP qcard
                    QCard stopQCardObj = new QCard();
                    // If the reserved stop card cannot be loaded, the document is saved without a
                    // stop page and no error is raised.
                    if (stopQCardObj.LoadCustom(stopQCard.Value))
                    {
                        // Create the STOP qcard in a memory stream
                        MemoryStream stopPdf = new MemoryStream();
                        // Recursive render with a null stop argument and NoPrint. The inner call
                        // therefore produces exactly one page, adds no further stop page and
                        // carries no print-on-open script.
                        CreateQCardPdf(stopQCardObj, stopPdf, null, AutoPrintQCardOnOpen.NoPrint);
                        
                        // Create the PDF from the memory stream
                        PDFFile.SerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";
                        // Reopens the rendered bytes as a PDF file so its page can be imported
                        // into pdfDoc.
                        PDFFile pdfFile = PDFFile.FromStream(stopPdf);
                        // Page index 0 is the stop card page, the only page the inner call
                        // creates.
                        PDFImportedPage firstPage = pdfFile.ExtractPage(0);
                        // Appended after the main card page, so the stop card comes last.
                        pdfDoc.Pages.Add(firstPage);
                        pdfFile.Close();
                        stopPdf.Close();
                    }
                }
            }
            
            // Write out the document
            pdfDoc.Save(outputStream);
            
            // Release the fonts
            fontCodeText.Dispose();
            // The GDI+ fonts are disposed only after Save, once all text has been drawn through
            // their wrappers.
            fontUserCatalog.Dispose();
            fontQCardTitle.Dispose();
            fontBodyHeading.Dispose();
            fontFieldName.Dispose();
            fontFieldValue.Dispose();
            
            // Release the PDF document
            pdfDoc.Dispose();
        }

        /// <summary>
        /// Runs the same pipeline as CreateQCardPdf for a list of barcodes. Each barcode is loaded
        /// and rendered as one page in list order. An empty list, or one where nothing loads, still
        /// produces a saved document that holds only the stop page when one is requested. The stop
        /// page follows the whole packet, not each card.
        /// </summary>
        public void CreateQCardPacketPdf(List<string> barcodeIds, Stream outputStream, QCardReserved? stopQCard, AutoPrintQCardOnOpen printOnOpenSetting)
        {
            // Create the PDF
            PDFDocument pdfDoc = CreatePDF(printOnOpenSetting);

            // Create the graphics engine
            GdImage gdImage = new GdImage(null);

            // Create the fonts
            System.Drawing.Font fontCodeText = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular);
            // This font set mirrors CreateQCardPdf, so packet pages match single cards.
            TrueTypeFont ttfBarcodeText = new TrueTypeFont(fontCodeText, false, true);

            System.Drawing.Font fontUserCatalog = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular);
            TrueTypeFont ttfUserCatalog = new TrueTypeFont(fontUserCatalog, false, true);

            System.Drawing.Font fontQCardTitle = new System.Drawing.Font("Arial", 13, System.Drawing.FontStyle.Italic);
            TrueTypeFont ttfQCardTitle = new TrueTypeFont(fontQCardTitle, false, true);

            System.Drawing.Font fontBodyHeading = new System.Drawing.Font("Arial", 14, System.Drawing.FontStyle.Bold);
            TrueTypeFont ttfBodyHeading = new TrueTypeFont(fontBodyHeading, false, true);

            System.Drawing.Font fontFieldName = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold);
            TrueTypeFont ttfFieldName = new TrueTypeFont(fontFieldName, false, true);

            System.Drawing.Font fontFieldValue = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular);
            TrueTypeFont ttfFieldValue = new TrueTypeFont(fontFieldValue, false, true);

            // create a pen and brush for drawing (common to all drawing operations)
            PDFPen pen = null;
            // Shared by every card in the packet.
            PDFBrush brush = new PDFBrush(new PDFRgbColor(System.Drawing.Color.Black));

            // Cycle the qcard packet, adding pages as needed
            foreach (string barcodeId in barcodeIds)
            {
                // Load the qcard
                QCard qcard = new QCard();
                // LoadCustom takes the barcode string here. A false result leaves that barcode out
                // of the packet with no placeholder page.
                if (qcard.LoadCustom(barcodeId))
                {
                    // Create the main qcard
                    CreateQCardPage(qcard, pdfDoc, gdImage, qcard.QCardVersion, qcard.Barcode, ttfBarcodeText, ttfUserCatalog, ttfQCardTitle, ttfBodyHeading, ttfFieldName, ttfFieldValue, pen, brush);
                }
            }

            // If it's a stop qcard, add the STOP qcard
            if (stopQCard.HasValue)
            {
                // As in the single-card path, only Stop and SystemStop add a trailing page.
                if (stopQCard.Value == QCardReserved.Stop || stopQCard.Value == QCardReserved.SystemStop)
                {
                    // Load the STOP qcard
                    QCard stopQCardObj = new QCard();
                    if (stopQCardObj.LoadCustom(stopQCard.Value))
                    {
                        // Create the STOP qcard in a memory stream
                        MemoryStream stopPdf = new MemoryStream();
                        // Recursive single-card render with no stop argument, so only one page
                        // results.
                        CreateQCardPdf(stopQCardObj, stopPdf, null, AutoPrintQCardOnOpen.NoPrint);

                        // Create the PDF from the memory stream
                        PDFFile.SerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";
                        PDFFile pdfFile = PDFFile.FromStream(stopPdf);
                        PDFImportedPage firstPage = pdfFile.ExtractPage(0);
                        // Added after every packet page, which makes the stop card the final page
                        // of the packet.
                        pdfDoc.Pages.Add(firstPage);
                        pdfFile.Close();
                        stopPdf.Close();
                    }
                }
            }

            // Write out the document
            pdfDoc.Save(outputStream);

            // Release the fonts
            fontCodeText.Dispose();
            // Disposed after Save, in the same order as in CreateQCardPdf.
            fontUserCatalog.Dispose();
            fontQCardTitle.Dispose();
            fontBodyHeading.Dispose();
            fontFieldName.Dispose();
            fontFieldValue.Dispose();

            // Release the PDF document
            pdfDoc.Dispose();
        }

        /// <summary>
        /// Adds one letter page and draws a card on it in a fixed order: corner graphics, version
        /// barcode, id barcode, user and catalog lines, then a title and body chosen by action.
        /// Both callers pass qcard.QCardVersion and qcard.Barcode, so each barcode's bars and
        /// caption carry the same value. An action not handled below, or a Create card whose coding
        /// time matches none of the four cases, gets only the header parts and no title.
        /// </summary>
        private void CreateQCardPage(QCard qcard, PDFDocument pdfDoc, GdImage gdImage, string versionBarcode, string idBarcode, TrueTypeFont ttfBarcodeText, TrueTypeFont ttfUserCatalog, TrueTypeFont ttfQCardTitle, TrueTypeFont ttfBodyHeading, TrueTypeFont ttfFieldName, TrueTypeFont ttfFieldValue, PDFPen pen, PDFBrush brush)
        {
            // Insert a new page
            PDFPage pdfPage = pdfDoc.AddPage();
            // Letter is 8.5 x 11 in (612 x 792 pt); the fixed inch offsets used by the drawers are
            // laid out against this size.
            pdfPage.Size = PDFPageSize.LETTER;
            
            // Create the common elements
            AddCommonElementsToQCardPdf(pdfPage);

            // Create the qcard version barcode
            AddVersionBarcodeToQCardPdf(qcard, gdImage, versionBarcode, pdfPage, ttfBarcodeText, pen, brush);
            
            // Create the qcard id barcode
            AddIdBarcodeToQCardPdf(qcard, gdImage, idBarcode, pdfPage, ttfBarcodeText, pen, brush);
            
            // Create the user and Catalog/DocType lines
            AddDomainUserNameAndCatalogNameToQCardPdf(qcard, pdfPage, ttfUserCatalog, pen, brush);

            // Append and Prepend share one title and one drawer, differing only in the flag that
            // picks the prepend or append wording.
            switch (qcard.ActionEnum)
            {
                case QCardAction.Append:
                case QCardAction.Prepend:
                    AddQCardTitleToQCardPdf(LocalizedResources.SR_QCardPdf_AppendDocument, pdfPage, ttfQCardTitle, pen, brush);
                    AddAppendBodyToQCardPdf(qcard, pdfPage, ttfBodyHeading, pen, brush, (qcard.ActionEnum == QCardAction.Prepend));
                    break;
                case QCardAction.ChangeDocType:
                    AddQCardTitleToQCardPdf(LocalizedResources.SR_QCardPdf_DocumentType, pdfPage, ttfQCardTitle, pen, brush);
                    AddChangeDocTypeBodyToQCardPdf(pdfPage, ttfBodyHeading, pen, brush);
                    break;
                // The two searchable actions share the body drawer and differ only in their title.
                case QCardAction.MakeSearchablePdf:
                    AddQCardTitleToQCardPdf(LocalizedResources.SR_QCardPdf_MakeSearchablePdf, pdfPage, ttfQCardTitle, pen, brush);
                    AddMakeSearchableBodyToQCardPdf(qcard, pdfPage, ttfBodyHeading, pen, brush);
                    break;
                case QCardAction.MakeSearchableAsIsStoreOcr:
                    AddQCardTitleToQCardPdf(LocalizedResources.SR_QCardPdf_MakeSearchableAsIsStoreOcr, pdfPage, ttfQCardTitle, pen, brush);
                    AddMakeSearchableBodyToQCardPdf(qcard, pdfPage, ttfBodyHeading, pen, brush);
                    break;
                case QCardAction.Replace:
                    AddQCardTitleToQCardPdf(LocalizedResources.SR_QCardPdf_ReplaceDocument, pdfPage, ttfQCardTitle, pen, brush);
                    AddReplaceBodyToQCardPdf(qcard, pdfPage, ttfBodyHeading, pen, brush);
                    break;
                // Stop and SystemStop render identically.
                case QCardAction.Stop:
                case QCardAction.SystemStop:
                    AddQCardTitleToQCardPdf(LocalizedResources.SR_QCardPdf_Stop, pdfPage, ttfQCardTitle, pen, brush);
                    AddStopBodyToQCardPdf(pdfPage, ttfBodyHeading, pen, brush);
                    break;
                // Create cards pick both title and body by coding time. The pre-capture,
                // post-capture and versatile drawers receive the bold body font twice: once as the
                // section heading font and once for the fixed page count line.
                case QCardAction.Create:
                    // Create the appropriate heading based on createtype and add the type-specific line
                    switch (qcard.CodingTimeEnum)
                    {
                        case QCardCodingTime.PreCapture:
                            AddQCardTitleToQCardPdf(LocalizedResources.SR_QCardPdf_CreatePreCapture, pdfPage, ttfQCardTitle, pen, brush);
                            AddCreatePreCaptureBodyToQCardPdf(qcard, pdfPage, ttfBodyHeading, ttfFieldName, ttfFieldValue, ttfBodyHeading, pen, brush);
                            break;
                        case QCardCodingTime.PostCapture:
                            AddQCardTitleToQCardPdf(LocalizedResources.SR_QCardPdf_CreatePostCapture, pdfPage, ttfQCardTitle, pen, brush);
                            AddCreatePostCaptureBodyToQCardPdf(qcard, pdfPage, ttfBodyHeading, ttfFieldName, ttfFieldValue, ttfBodyHeading, pen, brush);
                            break;
                        case QCardCodingTime.Versatile:
                            AddQCardTitleToQCardPdf(LocalizedResources.SR_QCardPdf_CreateVersatile, pdfPage, ttfQCardTitle, pen, brush);
                            AddCreateVersatileBodyToQCardPdf(qcard, pdfPage, ttfBodyHeading, ttfFieldName, ttfFieldValue, ttfBodyHeading, pen, brush);
                            break;
                        // OCR-only passes the same heading font for its notice line and for the
                        // fixed page count line.
                        case QCardCodingTime.OcrOnly:
                            AddQCardTitleToQCardPdf(LocalizedResources.SR_QCardPdf_CreateOcr, pdfPage, ttfQCardTitle, pen, brush);
                            AddCreateOcrOnlyBodyToQCardPdf(qcard, pdfPage, ttfBodyHeading, ttfBodyHeading, pen, brush);
                            break;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Builds an empty document with creator metadata and single-page layout. When asked, it
        /// attaches a JavaScript open action that prints the file as soon as a viewer runs the
        /// script on opening.
        /// </summary>
        private PDFDocument CreatePDF(AutoPrintQCardOnOpen printOnOpenSetting)
        {
            PDFDocument pdfDoc = new PDFDocument();
            pdfDoc.SerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";
            // Makes sure the information dictionary exists before Creator is set on it.
            if (pdfDoc.DocumentInformation == null)
            {
                pdfDoc.DocumentInformation = new PDFDocumentInformation();
            }
            pdfDoc.DocumentInformation.Creator = LocalizedResources.SR_QCardPdf_Creator;
            pdfDoc.PageLayout = PDFPageLayout.SINGLE_PAGE;

            // See if we need to add an open action for printing the qcard
            PDFJavaScriptAction openAction = null;
            // NoPrint, and any other value, leaves openAction null, so no script is attached.
            switch (printOnOpenSetting)
            {
                case AutoPrintQCardOnOpen.PrintNoDialog:
                    openAction = new PDFJavaScriptAction();
                    // bUI false asks the viewer to print silently, without a print dialog.
                    openAction.Script = "this.print({bUI: false});";
                    break;
                case AutoPrintQCardOnOpen.PrintWithDialog:
                    openAction = new PDFJavaScriptAction();
                    // bUI true shows the print dialog first.
                    openAction.Script = "this.print({bUI: true});";
                    break;
            }
            if (openAction != null)
            {
                // If the document already has an open action, the script is chained onto it
                // instead of replacing it.
                if (pdfDoc.OpenAction == null)
                {
                    pdfDoc.OpenAction = openAction;
                }
                else
                {
                    pdfDoc.OpenAction.Actions.Add(openAction);
                }
            }
            
            return pdfDoc;
        }

        /// <summary>
        /// Draws the three fixed bitmaps at their natural printed size, each one inside the 0.75 in
        /// margin. A bitmap's size in inches is its pixel count divided by its DPI; for example,
        /// 1200 px at 400 dpi is 3 in wide. The QCard graphic goes top right, the logo bottom left
        /// and the CC graphic bottom right.
        /// </summary>
        private void AddCommonElementsToQCardPdf(PDFPage pdfPage)
        {
            // Add the QCard title graphic to top right
            System.Drawing.Bitmap bitmap = Resources.QCard_400dpi;
            // Integer pixel width divided by a float DPI gives a float, so fractional inches are
            // kept.
            float bitmapWidthInches = bitmap.Width / bitmap.HorizontalResolution;
            float bitmapHeightInches = bitmap.Height / bitmap.VerticalResolution;
            // Right-aligns the image against the margin. For a 2 in wide image, x = 8.5 - 2 - 0.75
            // = 5.75 in (414 pt).
            float x = PointsToInches(pdfPage.Width) - bitmapWidthInches - _qcardPageBorder;
            // 0.05 in below the top margin, at 0.8 in.
            float y = _qcardPageBorder + 0.05F;
            pdfPage.Canvas.DrawImage(bitmap, InchesToPoints(x), InchesToPoints(y), InchesToPoints(bitmapWidthInches), InchesToPoints(bitmapHeightInches), 0.0, PDFKeepAspectRatio.INCREASE_WITH_CROP, 100);

            // Add the logo graphic to bottom left
            bitmap = Resources.Dravobex_300dpi;
            bitmapWidthInches = bitmap.Width / bitmap.HorizontalResolution;
            bitmapHeightInches = bitmap.Height / bitmap.VerticalResolution;
            x = _qcardPageBorder;
            // Bottom-aligns the image against the margin. A 0.5 in tall image sits at 11 - 0.5 -
            // 0.75 = 9.75 in from the top.
            y = PointsToInches(pdfPage.Height) - bitmapHeightInches - _qcardPageBorder;
            pdfPage.Canvas.DrawImage(bitmap, InchesToPoints(x), InchesToPoints(y), InchesToPoints(bitmapWidthInches), InchesToPoints(bitmapHeightInches), 0.0, PDFKeepAspectRatio.INCREASE_WITH_CROP, 100);

            // Add CC graphic to bottom right
            bitmap = Resources.CC_300dpi;
            bitmapWidthInches = bitmap.Width / bitmap.HorizontalResolution;
            bitmapHeightInches = bitmap.Height / bitmap.VerticalResolution;
            // Uses both the right alignment of the top graphic and the bottom alignment of the
            // logo, which puts this image in the bottom right corner.
            x = PointsToInches(pdfPage.Width) - bitmapWidthInches - _qcardPageBorder;
            y = PointsToInches(pdfPage.Height) - bitmapHeightInches - _qcardPageBorder;
            pdfPage.Canvas.DrawImage(bitmap, InchesToPoints(x), InchesToPoints(y), InchesToPoints(bitmapWidthInches), InchesToPoints(bitmapHeightInches), 0.0, PDFKeepAspectRatio.INCREASE_WITH_CROP, 100);
        }

        /// <summary>
        /// Draws the version value as a Code 39 barcode at the left margin, 0.75 in tall. The
        /// human-readable value is drawn separately below the bars, not by the barcode itself.
        /// </summary>
        private void AddVersionBarcodeToQCardPdf(QCard qcard, GdImage gdImage, string versionBarcode, PDFPage pdfPage, PDFFontBase pdfFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            // Create and add the version barcode
            float barcodeHeight = 0.75F;
            float x = _qcardPageBorder;
            // Top edge at 1.35 in. The caption then lands at 1.35 + 0.75 + 0.25 = 2.35 in, and the
            // id barcode below starts at 2.6 in, clear of the 10 pt caption.
            float y = 1.35F;
            PDFCode39Barcode barcode2 = new PDFCode39Barcode(versionBarcode, InchesToPoints(x), InchesToPoints(y));
            // The built-in caption is turned off; DrawText below places the text at a fixed x of
            // 1.0 in instead.
            barcode2.DataDisplayLocation = BarcodeTextLocation.NONE;
            // Wide bars are three times the narrow 0.03 in (2.16 pt) bar, so each wide bar is 0.09
            // in.
            barcode2.WideToNarrowRatio = 3;
            barcode2.XDimension = InchesToPoints(0.03F);
            barcode2.YDimension = InchesToPoints(barcodeHeight);
            pdfPage.Canvas.DrawBarcode(barcode2);

            // Add the version number value
            pdfPage.Canvas.DrawText(qcard.QCardVersion, pdfFont, pdfPen, pdfBrush, InchesToPoints(1.0F), InchesToPoints(y + barcodeHeight + 0.25F));
        }

        /// <summary>
        /// Same layout as the version barcode, one row lower: bars from 2.6 to 3.35 in and the
        /// caption at 3.6 in. This leaves room above the body text, which starts at 4.25 in.
        /// </summary>
        private void AddIdBarcodeToQCardPdf(QCard qcard, GdImage gdImage, string idBarcode, PDFPage pdfPage, PDFFontBase pdfFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            // Create and add the id barcode
            float barcodeHeight = 0.75F;
            float x = _qcardPageBorder;
            float y = 2.6F;
            PDFCode39Barcode barcode1 = new PDFCode39Barcode(idBarcode, InchesToPoints(x), InchesToPoints(y));
            barcode1.DataDisplayLocation = BarcodeTextLocation.NONE;
            barcode1.WideToNarrowRatio = 3;
            barcode1.XDimension = InchesToPoints(0.03F);
            barcode1.YDimension = InchesToPoints(barcodeHeight);
            pdfPage.Canvas.DrawBarcode(barcode1);

            // Add the barcode value
            pdfPage.Canvas.DrawText(qcard.Barcode, pdfFont, pdfPen, pdfBrush, InchesToPoints(1.0F), InchesToPoints(y + barcodeHeight + 0.25F));
        }

        /// <summary>
        /// Right-aligned at the right margin, so a title of any length ends at 7.75 in (558 pt). It
        /// sits on the same 0.75 in top line as the user text on the left.
        /// </summary>
        private void AddQCardTitleToQCardPdf(string title, PDFPage pdfPage, PDFFontBase pdfFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            float x = PointsToInches(pdfPage.Width) - _qcardPageBorder;
            float y = _qcardPageBorder;
            pdfPage.Canvas.DrawText(title, pdfFont, pdfPen, pdfBrush, InchesToPoints(x), InchesToPoints(y), 0.0, PDFTextAlign.RIGHT);
        }

        /// <summary>
        /// Builds up to two text lines at the top left. The first is the owning user's domain name
        /// when UserId is set; the second is the catalog and doc type names when DocTypeId is set.
        /// For versatile cards with a queue type, a user or catalog queue target is appended to the
        /// second line. An empty line is skipped, so with no user the catalog line moves up to the
        /// first position.
        /// </summary>
        private void AddDomainUserNameAndCatalogNameToQCardPdf(QCard qcard, PDFPage pdfPage, PDFFontBase pdfFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            // Set up the text
            string userText = "";
            if (qcard.UserId.HasValue)
            {
                // Fills the localized pattern with the user's domain name.
                userText = String.Format(LocalizedResources.SR_QCardPdf_User, qcard.UpToUserByUserId.DomainUserName);
            }
            string catalogText = "";
            DocType docType = new DocType();
            if (qcard.DocTypeId.HasValue)
            {
                docType.LoadByPrimaryKey(qcard.DocTypeId.Value);
                catalogText = String.Format(LocalizedResources.SR_QCardPdf_Catalog, docType.UpToCatalogByCatalogId.Name);
                // The doc type text is concatenated onto the catalog text, so both land on one
                // line.
                catalogText += String.Format(LocalizedResources.SR_QCardPdf_DocType, docType.Name);
            }
            // Compares the stored coding time string with the enum name, whereas the switch in
            // CreateQCardPage reads CodingTimeEnum.
            if (qcard.CodingTime == QCardCodingTime.Versatile.ToString())
            {
                if (qcard.QueueTypeEnum.HasValue)
                {
                    if (qcard.QueueTypeEnum.Value == QCardQueueType.User)
                    {
                        // The user queue target is the same user shown on the first line.
                        catalogText += String.Format(LocalizedResources.SR_QCardPdf_SendUserQueue, qcard.UpToUserByUserId.DomainUserName);
                    }
                    else if (qcard.QueueTypeEnum.Value == QCardQueueType.Catalog)
                    {
                        catalogText += String.Format(LocalizedResources.SR_QCardPdf_SendCatalogQueue, docType.UpToCatalogByCatalogId.Name);
                    }
                }
            }

            // Add it to the PDF document
            float x = (float)_qcardPageBorder;
            float y = (float)_qcardPageBorder;
            pdfPage.Canvas.DrawText("   ", pdfFont, pdfPen, pdfBrush, InchesToPoints(x), InchesToPoints(y));

            // Line spacing is 1.2 x font size. For 10 pt that is 1.2 x 10 / 72 = 0.1667 in, which
            // puts the second line at 0.9167 in.
            float lineMultiplier = 1.2F;
            if (userText.Length > 0)
            {
                pdfPage.Canvas.DrawText(userText, pdfFont, pdfPen, pdfBrush, InchesToPoints(x), InchesToPoints(y));
                y += (lineMultiplier * PointsToInches(pdfFont.Size));
            }

            if (catalogText.Length > 0)
            {
                pdfPage.Canvas.DrawText(catalogText, pdfFont, pdfPen, pdfBrush, InchesToPoints(x), InchesToPoints(y));
            }
        }

        /// <summary>
        /// Prints the file name of the target document, with the path stripped, at 4.25 in, using
        /// the prepend or append pattern according to the flag. The card must carry a DocumentId,
        /// because reading .Value on an empty nullable throws InvalidOperationException.
        /// </summary>
        private void AddAppendBodyToQCardPdf(QCard qcard, PDFPage pdfPage, PDFFontBase headingFont, PDFPen pdfPen, PDFBrush pdfBrush, bool insertAtBeginningOfDoc)
        {
            // x holds the vertical offset, 4.25 in from the top, and is passed as the y
            // coordinate. Body text in every drawer starts here, below the id barcode caption at
            // 3.6 in.
            float x = 4.25F;

            // Get the path of the document
            string docPath = Document.GetDocPathByDocId(qcard.DocumentId.Value);
            // With no stored path, no body line is drawn and the page keeps just the header and
            // title.
            if (String.IsNullOrEmpty(docPath))
            {
                return;
            }

            // Indicate which page(s) are being appended or prepended
            string appendText = (insertAtBeginningOfDoc ? LocalizedResources.SR_QCardPdf_PrependFileName : LocalizedResources.SR_QCardPdf_AppendFileName);
            // Path.GetFileName drops the directories; a path ending in \docs\invoice.pdf yields
            // invoice.pdf.
            string filenameToUse = String.Format(appendText, System.IO.Path.GetFileName(docPath));
            pdfPage.Canvas.DrawText(filenameToUse, headingFont, pdfPen, pdfBrush, InchesToPoints(_qcardPageBorder), InchesToPoints(x));
        }

        /// <summary>
        /// Same layout as the append body, but it returns early when the card has no DocumentId, so
        /// such cards render with no body line.
        /// </summary>
        private void AddMakeSearchableBodyToQCardPdf(QCard qcard, PDFPage pdfPage, PDFFontBase headingFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            float x = 4.25F;

            if (!qcard.DocumentId.HasValue)
            {
                return;
            }

            // Get the path of the document
            string docPath = Document.GetDocPathByDocId(qcard.DocumentId.Value);
            if (String.IsNullOrEmpty(docPath))
            {
                return;
            }

            // Indicate which document is being made searchable
            string filenameToUse = String.Format(LocalizedResources.SR_QCardPdf_MakeSearchableFileName, System.IO.Path.GetFileName(docPath));
            pdfPage.Canvas.DrawText(filenameToUse, headingFont, pdfPen, pdfBrush, InchesToPoints(_qcardPageBorder), InchesToPoints(x));
        }

        /// <summary>
        /// Same shape as the append body with the replace wording; it also requires a DocumentId on
        /// the card.
        /// </summary>
        private void AddReplaceBodyToQCardPdf(QCard qcard, PDFPage pdfPage, PDFFontBase headingFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            float x = 4.25F;

            // Get the path of the document
            string docPath = Document.GetDocPathByDocId(qcard.DocumentId.Value);
            if (String.IsNullOrEmpty(docPath))
            {
                return;
            }

            // Indicate which page(s) are being replaced
            string filenameToUse = String.Format(LocalizedResources.SR_QCardPdf_ReplaceFileName, System.IO.Path.GetFileName(docPath));
            pdfPage.Canvas.DrawText(filenameToUse, headingFont, pdfPen, pdfBrush, InchesToPoints(_qcardPageBorder), InchesToPoints(x));
        }

        /// <summary>
        /// Draws the fixed last-page notice at 4.25 in. Unlike the other body drawers, it checks
        /// pdfPage and throws ArgumentNullException when it is null.
        /// </summary>
        private void AddStopBodyToQCardPdf(PDFPage pdfPage, PDFFontBase headingFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            if (pdfPage == null)
            {
                throw new ArgumentNullException("PdfPage");
            }
            float x = 4.25F;

            // Indicate that this is the last qcard for the document
            string filenameToUse = LocalizedResources.SR_QCardPdf_QCardLastPage;
            pdfPage.Canvas.DrawText(filenameToUse, headingFont, pdfPen, pdfBrush, InchesToPoints(_qcardPageBorder), InchesToPoints(x));
        }

        /// <summary>
        /// Uses a text box rather than a single line so the localized notice wraps. The width is
        /// the page width less both margins, 612 - 108 = 504 pt (7 in), and the height is 2 in (144
        /// pt).
        /// </summary>
        private void AddChangeDocTypeBodyToQCardPdf(PDFPage pdfPage, PDFFontBase headingFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            float x = 4.25F;

            // Indicate that this is a QCard to change the document type
            string filenameToUse = LocalizedResources.SR_QCardPdf_QCardChangeDocType;
            pdfPage.Canvas.DrawTextBox(filenameToUse, headingFont, pdfPen, pdfBrush, InchesToPoints(_qcardPageBorder), InchesToPoints(x), pdfPage.Width - (2 * InchesToPoints(_qcardPageBorder)), InchesToPoints(2));
        }
        
        /// <summary>
        /// Lays out the pre-capture body from 4.25 in downward: a properties heading, then the
        /// field list, then an approval assignment section, then a fixed page count line. The
        /// approval section appears only when the card's approval XML yields at least one group,
        /// and the count line only when the count is above zero. Each section takes the running
        /// vertical offset and returns where the next one starts.
        /// </summary>
        private void AddCreatePreCaptureBodyToQCardPdf(QCard qcard, PDFPage pdfPage, PDFFontBase fieldHeadingFont, PDFFontBase fieldNameFont, PDFFontBase fieldValueFont, PDFFontBase fixedPageFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            float x = 4.25F;
            float lineMultiplier = 1.2F;

            // Set up heading text and positioning
            float nameX = (float)_qcardPageBorder;

            // Add the heading
            string headingText = LocalizedResources.SR_QCardPdf_DocumentProperties;
            pdfPage.Canvas.DrawText(headingText, fieldHeadingFont, pdfPen, pdfBrush, InchesToPoints(nameX), InchesToPoints(x));
            // Moves down one heading line: 1.2 x 14 / 72 = 0.2333 in, so the fields start at
            // 4.4833 in.
            x += (lineMultiplier * PointsToInches(fieldHeadingFont.Size));

            // Cycle the document properties and draw them in the PDF document
            x = AddFieldsToQCardPdf(qcard, true, x, pdfPage, fieldHeadingFont, fieldNameFont, fieldValueFont, pdfPen, pdfBrush);

            // Add the approval processes, if any
            Dictionary<Guid, Guid> approvalProcessMemberByListId;
            // The dictionary is parsed here only to test for entries;
            // AddApprovalProcessesToQCardPdf parses the same XML again to draw them.
            if (Document.XmlToApprovalProcesses(qcard.ApprovalProcessesXml, out approvalProcessMemberByListId).Count > 0)
            {
                // Add the heading
                headingText = LocalizedResources.SR_QCardPdf_APAssignments;
                // A quarter-inch gap separates the sections.
                x += 0.25F;
                pdfPage.Canvas.DrawText(headingText, fieldHeadingFont, pdfPen, pdfBrush, InchesToPoints(nameX), InchesToPoints(x));
                x += (lineMultiplier * PointsToInches(fieldHeadingFont.Size));

                // Cycle the approval processes and draw them in the PDF document
                x = AddApprovalProcessesToQCardPdf(qcard, x, pdfPage, fieldHeadingFont, fieldNameFont, fieldValueFont, pdfPen, pdfBrush);
            }
            
            // Add the fixed page count
            if (qcard.FixedPageCount.HasValue)
            {
                // A zero or negative count is treated the same as no count.
                if (qcard.FixedPageCount.Value > 0)
                {
                    headingText = string.Format(LocalizedResources.SR_QCardPdf_FixedPageCount, qcard.FixedPageCount.Value.ToString());
                    x += 0.25F;
                    pdfPage.Canvas.DrawText(headingText, fixedPageFont, pdfPen, pdfBrush, InchesToPoints(_qcardPageBorder), InchesToPoints(x));
                }
            }
        }
        
        /// <summary>
        /// Shows no field list. It draws only the fixed page count line at 4.25 in when the count
        /// is above zero; otherwise the body stays empty.
        /// </summary>
        private void AddCreatePostCaptureBodyToQCardPdf(QCard qcard, PDFPage pdfPage, PDFFontBase fieldHeadingFont, PDFFontBase fieldNameFont, PDFFontBase fieldValueFont, PDFFontBase fixedPageFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            float x = 4.25F;
            float lineMultiplier = 1.2F;
            float nameX = (float)_qcardPageBorder;

            string headingText = "";
            if (qcard.FixedPageCount.HasValue)
            {
                if (qcard.FixedPageCount.Value > 0)
                {
                    headingText = string.Format(LocalizedResources.SR_QCardPdf_FixedPageCount, qcard.FixedPageCount.Value.ToString());
                    pdfPage.Canvas.DrawText(headingText, fixedPageFont, pdfPen, pdfBrush, InchesToPoints(_qcardPageBorder), InchesToPoints(x));
                    x += (lineMultiplier * PointsToInches(fixedPageFont.Size));
                }
            }
        }

        /// <summary>
        /// Same sequence as the pre-capture body: heading, fields, approval assignments, fixed page
        /// count. The versatile queue target is drawn with the header lines by
        /// AddDomainUserNameAndCatalogNameToQCardPdf, not here.
        /// </summary>
        private void AddCreateVersatileBodyToQCardPdf(QCard qcard, PDFPage pdfPage, PDFFontBase fieldHeadingFont, PDFFontBase fieldNameFont, PDFFontBase fieldValueFont, PDFFontBase fixedPageFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            float x = 4.25F;
            float lineMultiplier = 1.2F;

            // Set up heading text and positioning
            float nameX = (float)_qcardPageBorder;

            // Add the heading
            string headingText = LocalizedResources.SR_QCardPdf_DocumentProperties;
            pdfPage.Canvas.DrawText(headingText, fieldHeadingFont, pdfPen, pdfBrush, InchesToPoints(nameX), InchesToPoints(x));
            // Fields start at 4.25 + 0.2333 = 4.4833 in.
            x += (lineMultiplier * PointsToInches(fieldHeadingFont.Size));

            // Cycle the document properties and draw them in the PDF document
            x = AddFieldsToQCardPdf(qcard, true, x, pdfPage, fieldHeadingFont, fieldNameFont, fieldValueFont, pdfPen, pdfBrush);

            // Add the approval processes, if any
            Dictionary<Guid, Guid> approvalProcessMemberByListId;
            // The approval section is drawn only when parsing yields one or more groups.
            if (Document.XmlToApprovalProcesses(qcard.ApprovalProcessesXml, out approvalProcessMemberByListId).Count > 0)
            {
                // Add the heading
                headingText = LocalizedResources.SR_QCardPdf_APAssignments;
                x += 0.25F;
                pdfPage.Canvas.DrawText(headingText, fieldHeadingFont, pdfPen, pdfBrush, InchesToPoints(nameX), InchesToPoints(x));
                x += (lineMultiplier * PointsToInches(fieldHeadingFont.Size));

                // Cycle the approval processes and draw them in the PDF document
                x = AddApprovalProcessesToQCardPdf(qcard, x, pdfPage, fieldHeadingFont, fieldNameFont, fieldValueFont, pdfPen, pdfBrush);
            }

            // Add the fixed page count
            if (qcard.FixedPageCount.HasValue)
            {
                if (qcard.FixedPageCount.Value > 0)
                {
                    headingText = string.Format(LocalizedResources.SR_QCardPdf_FixedPageCount, qcard.FixedPageCount.Value.ToString());
                    x += 0.25F;
                    pdfPage.Canvas.DrawText(headingText, fixedPageFont, pdfPen, pdfBrush, InchesToPoints(_qcardPageBorder), InchesToPoints(x));
                }
            }
        }
        
        /// <summary>
        /// Draws the OCR notice heading. When the count is above zero, the fixed page count follows
        /// at 4.25 + 0.2333 + 0.25 = 4.7333 in in the 14 pt heading font.
        /// </summary>
        private void AddCreateOcrOnlyBodyToQCardPdf(QCard qcard, PDFPage pdfPage, PDFFontBase headingFont, PDFFontBase fixedPageFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            float x = 4.25F;
            float lineMultiplier = 1.2F;
            
            // Add the heading
            string headingText = LocalizedResources.SR_QCardPdf_DocContainImagesOcr;
            pdfPage.Canvas.DrawText(headingText, headingFont, pdfPen, pdfBrush, InchesToPoints(_qcardPageBorder), InchesToPoints(x));
            x += (lineMultiplier * PointsToInches(headingFont.Size));
            
            // Add the fixed page count
            if (qcard.FixedPageCount.HasValue)
            {
                if (qcard.FixedPageCount.Value > 0)
                {
                    headingText = string.Format(LocalizedResources.SR_QCardPdf_FixedPageCount, qcard.FixedPageCount.Value.ToString());
                    x += 0.25F;
                    pdfPage.Canvas.DrawText(headingText, fixedPageFont, pdfPen, pdfBrush, InchesToPoints(_qcardPageBorder), InchesToPoints(x));
                }
            }
        }

        /// <summary>
        /// Draws the card's properties as a two-column table starting at top and returns the offset
        /// just below its last row. The first pass gathers the values to show and measures the
        /// widest "Name: " label; the second pass draws each label and value, with the value column
        /// starting after that width. When includeNonAutoDateFields is false, only auto capture
        /// date fields are listed. A trailing notice row is added when any collected field is a
        /// line item.
        /// </summary>
        private float AddFieldsToQCardPdf(QCard qcard, bool includeNonAutoDateFields, float top, PDFPage pdfPage, PDFFontBase fieldHeadingFont, PDFFontBase fieldNameFont, PDFFontBase fieldValueFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            // Labels are indented 0.25 in past the margin, at 1.0 in.
            float nameX = (float)_qcardPageBorder + 0.25F;
            float lineMultiplier = 1.2F;
            // Widest label column allowed, in inches; wider labels wrap inside it.
            float designWidth = 3;
            // Row height for a 10 pt name font: 1.2 x 10 / 72 = 0.1667 in.
            float lineHeight = lineMultiplier * PointsToInches(fieldNameFont.Size);
            float valueHeight = lineHeight;

            // Determine the max name to display to finish positioning the "divider" line
            float nameWidth = 0;

            // Determine which fields to display (since we're reusing this function for multiple qcard types)
            Dictionary<Guid, string> fieldsById = new Dictionary<Guid, string>();
            if (includeNonAutoDateFields)
            {
                // Get the valued fields
                fieldsById = Document.XmlToFieldsById(qcard.FieldsXml);
            }

            // Add in the auto capture date values so that they also appear on the qcard
            // At the same time, cycle the fields to determine if there are any line item fields, in which case we need to display the line items exist line
            DocTypeFieldCollection fields = new DocTypeFieldCollection();
            // Scans only the non-line-item search fields of the card's doc type; this requires
            // DocTypeId to have a value.
            fields.LoadByDocTypeIdAndFieldType(qcard.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
            foreach (DocTypeField field in fields)
            {
                if (field.AutoCaptureDate.Value)
                {
                    // Indexer assignment either adds the field or overwrites its stored value, so
                    // an auto capture date field shows the localized capture date text instead of
                    // any value from the XML.
                    fieldsById[field.Id.Value] = LocalizedResources.SR_QCardPdf_CaptureDate;
                }
            }

            bool lineItemPropsExist = false;
            Dictionary<string, string> fieldValuesByName = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            foreach (KeyValuePair<Guid, string> kvp in fieldsById)
            {
                DocTypeField field = new DocTypeField();
                // Ids that no longer load are dropped from the table.
                if (field.LoadByPrimaryKey(kvp.Key))
                {
                    // Line item fields are not listed one by one; they only switch on the notice
                    // row at the end.
                    if (field.IsLineItem.Value)
                    {
                        lineItemPropsExist = true;
                    }
                    else
                    {
                        string fieldValue = kvp.Value;
                        // The auto-increment wrapper applies only to post-capture cards with a
                        // fixed page count above zero. All other cards show the stored value
                        // unchanged.
                        if (qcard.CodingTimeEnum.HasValue)
                        {
                            if (qcard.CodingTimeEnum.Value == QCardCodingTime.PostCapture)
                            {
                                if (qcard.FixedPageCount.HasValue)
                                {
                                    if (qcard.FixedPageCount.Value > 0)
                                    {
                                        if (field.AutoIncrement.Value)
                                        {
                                            fieldValue = String.Format(LocalizedResources.SR_QCardPdf_AutoIncrementToBeDetermined, fieldValue);
                                        }
                                    }
                                }
                            }
                        }

                        // The dictionary ignores case in names, so two fields whose names differ
                        // only in case make Add throw ArgumentException.
                        fieldValuesByName.Add(field.Name, fieldValue);

                        // Determine how long this value WILL BE so we can add it to the list at the appropriate place
                        string name = String.Format("{0}: ", field.Name);
                        // MeasureString returns points; dividing by 72 gives inches, so a 144 pt
                        // label measures 2 in.
                        float chk = PointsToInches(fieldNameFont.MeasureString(name));
                        if (chk > nameWidth)
                        {
                            nameWidth = chk;
                        }
                    }
                }
            }

            bool wrappingName = false;
            float numNameLines = 0;
            // Labels wider than 3 in are clipped to a 3 in box, and every row grows to fit the
            // wrapped label. For example, a 7.2 in widest label gives ceil(7.2 / 3) = 3 lines, so
            // valueHeight = 3 x 0.1667 = 0.5 in and nameWidth becomes 3.
            if (nameWidth > designWidth)
            {
                wrappingName = true;
                numNameLines = (float)System.Math.Ceiling(nameWidth / designWidth);
                valueHeight = lineHeight * numNameLines;
                nameWidth = designWidth;
            }

            PDFTextFormatOptions formatOptions = new PDFTextFormatOptions();
            // Clipping stops text that overflows its box from being drawn outside it.
            formatOptions.ClipText = PDFClipText.CLIP;

            foreach (KeyValuePair<string, string> kvp in fieldValuesByName)
            {
                string name = String.Format("{0}: ", kvp.Key);
                pdfPage.Canvas.DrawTextBox(name, fieldNameFont, pdfPen, pdfBrush, InchesToPoints(nameX), InchesToPoints(top), InchesToPoints(nameWidth), InchesToPoints(nameX), formatOptions);
                pdfPage.Canvas.DrawTextBox(name, fieldNameFont, pdfPen, pdfBrush, InchesToPoints(nameX), InchesToPoints(top), InchesToPoints(nameWidth), InchesToPoints(nameX), formatOptions);

                string value = "";
                DocTypeField field = new DocTypeField();
                // The field is looked up again by doc type and name so its print settings can be
                // applied to the value.
                if (field.LoadByDocTypeAndName(qcard.DocTypeId.Value, kvp.Key))
                {
                    // Determine whether to add the value or leave this property blank
                    if (field.PrintEntry.Value || field.AutoCaptureDate.Value == true)
                    {
                        // Used when the field is flagged PrintEntry or is an auto capture date
                        // field. Any other field's value is replaced by the hidden label.
                        value = kvp.Value;
                    }
                    else
                    {
                        value = LocalizedResources.SR_QCardPdf_Hidden;
                    }

                    // If the value is empty, then print out "Blank"
                    if (value.Length < 1)
                    {
                        // Printable but empty values show the blank label, so a resolved field
                        // never has an empty value column.
                        value = LocalizedResources.SR_QCardPdf_Blank;
                    }
                }
                else
                {
                    // A name that no longer resolves is shown as hidden instead of with its value.
                    value = LocalizedResources.SR_QCardPdf_Hidden;
                }

                // With wrapped labels, the value drops to the last label line. For 3 lines: top +
                // (10 / 72) x 2 = top + 0.2778 in.
                float valueTop = (wrappingName ? top + (PointsToInches(fieldNameFont.Size) * (numNameLines - 1)) : top);
                // The value box starts right after the label column. Its width is the page width
                // minus both margins and the label width; with nameWidth at 2 in that is 612 - 252
                // = 360 pt (5 in).
                pdfPage.Canvas.DrawTextBox("    ", fieldValueFont, pdfPen, pdfBrush, InchesToPoints(nameX + nameWidth), InchesToPoints(valueTop), (pdfPage.Width - InchesToPoints(_qcardPageBorder + _qcardPageBorder + nameWidth)), InchesToPoints(valueHeight), formatOptions);
                pdfPage.Canvas.DrawTextBox(value, fieldValueFont, pdfPen, pdfBrush, InchesToPoints(nameX + nameWidth), InchesToPoints(valueTop), (pdfPage.Width - InchesToPoints(_qcardPageBorder + _qcardPageBorder + nameWidth)), InchesToPoints(valueHeight), formatOptions);

                // Every row advances by the same height, which was chosen from the widest label.
                top += valueHeight;
            }

            // The notice row uses the same row height as the field rows.
            if (lineItemPropsExist)
            {
                // First add the name of the property
                float maxHeight = PointsToInches(fieldNameFont.MeasureString(LocalizedResources.SR_QCardPdf_LineItemPropertiesExist));
                pdfPage.Canvas.DrawTextBox(LocalizedResources.SR_QCardPdf_LineItemPropertiesExist, fieldNameFont, pdfPen, pdfBrush, InchesToPoints((float)nameX), InchesToPoints((float)top), InchesToPoints(maxHeight), InchesToPoints((float)nameX), formatOptions);
                pdfPage.Canvas.DrawTextBox(LocalizedResources.SR_QCardPdf_LineItemPropertiesExist, fieldNameFont, pdfPen, pdfBrush, InchesToPoints((float)nameX), InchesToPoints((float)top), InchesToPoints(maxHeight), InchesToPoints((float)nameX), formatOptions);
                
                top += valueHeight;
            }

            // Callers continue from here and add a 0.25 in gap before the next section.
            return top;
        }
        
        /// <summary>
        /// Draws the approval group assignments as name/value rows starting at top and returns the
        /// offset below the last row. The XML gives each group's chosen member, plus a second map
        /// holding an optional user id under the same group id. The first pass loads group and
        /// member names and measures the labels; the second pass draws the rows. Groups that fail
        /// to load are left out.
        /// </summary>
        private float AddApprovalProcessesToQCardPdf(QCard qcard, float top, PDFPage pdfPage, PDFFontBase fieldHeadingFont, PDFFontBase fieldNameFont, PDFFontBase fieldValueFont, PDFPen pdfPen, PDFBrush pdfBrush)
        {
            float nameX = (float)_qcardPageBorder + 0.25F;
            float lineMultiplier = 1.2F;
            float lineHeight = lineMultiplier * PointsToInches(fieldNameFont.Size);
            float valueHeight = lineHeight;

            List<APGroupInfo> groupInfos = new List<APGroupInfo>();
            
            // Load up the approval processes
            Dictionary<Guid, Guid> memberIdByListId = new Dictionary<Guid, Guid>();
            // Keys of the returned map are group ids and its values are member ids;
            // memberIdByListId maps group ids to user ids.
            Dictionary<Guid, Guid> apProcessForGroup = Document.XmlToApprovalProcesses(qcard.ApprovalProcessesXml, out memberIdByListId);
            
            // Determine the max name to display to finish designing the "divider" line
            Dictionary<Guid, Guid>.Enumerator iter = apProcessForGroup.GetEnumerator();
            float nameWidth = 0;
            while (iter.MoveNext())
            {
                ApprovalProcessGroup apg = new ApprovalProcessGroup();
                if (apg.LoadByPrimaryKey(iter.Current.Key))
                {
                    ApprovalProcessGroupMember apgm = new ApprovalProcessGroupMember();
                    string memberName = "";
                    // A member that fails to load leaves the member name empty, but the row still
                    // appears.
                    if (apgm.LoadByPrimaryKey(iter.Current.Value))
                    {
                        // The value shown is the name of the member's approval process, not of the
                        // member record itself.
                        memberName = apgm.UpToApprovalProcessByApprovalProcessId.Name;
                    }
                    groupInfos.Add(new APGroupInfo(iter.Current.Key, apg.Name, memberName));

                    // Determine how long this value WILL BE so we can add it to the list at the appropriate place
                    string name = String.Format("{0}: ", apg.Name);
                    float chk = PointsToInches(fieldNameFont.MeasureString(name));
                    if (chk > nameWidth)
                    {
                        nameWidth = chk;
                    }
                }
            }
            nameWidth = (float)nameWidth;
            // The label column is capped at 2 in here, narrower than the 3 in of the field list,
            // and labels are clipped rather than wrapped.
            nameWidth = (nameWidth > 2 ? 2 : nameWidth);

            PDFTextFormatOptions formatOptions = new PDFTextFormatOptions();
            formatOptions.ClipText = PDFClipText.CLIP;

            foreach (APGroupInfo groupInfo in groupInfos)
            {
                string name = String.Format("{0}: ", groupInfo.GroupName);
                // Unlike the field list, the label box is one row high, so long names are cut off
                // by clipping.
                pdfPage.Canvas.DrawTextBox(name, fieldNameFont, pdfPen, pdfBrush, InchesToPoints(nameX), InchesToPoints(top), InchesToPoints(nameWidth), InchesToPoints(valueHeight), formatOptions);

                string value = groupInfo.MemberName;
                if (memberIdByListId.ContainsKey(groupInfo.Id))
                {
                    User requestingUser = new User();
                    if (requestingUser.LoadByPrimaryKey(memberIdByListId[groupInfo.Id]))
                    {
                        // Shows "FirstName LastName" only when both parts are non-empty; otherwise
                        // it falls back to the domain user name.
                        string requestedUserDisplay = (!String.IsNullOrEmpty(requestingUser.FirstName) && !String.IsNullOrEmpty(requestingUser.LastName) ? requestingUser.FirstName + " " + requestingUser.LastName : requestingUser.DomainUserName);
                        // Appended after a comma even when the member name is empty, which gives
                        // ", name".
                        value = value + ", " + requestedUserDisplay;
                    }
                }

                // If the value is empty, then print out "Blank"
                if (value.Length < 1)
                {
                    // Reached only when there was no member name and no user was appended.
                    value = LocalizedResources.SR_QCardPdf_Blank;
                }

                pdfPage.Canvas.DrawTextBox(value, fieldValueFont, pdfPen, pdfBrush, InchesToPoints(nameX + nameWidth), InchesToPoints(top), (pdfPage.Width - InchesToPoints(_qcardPageBorder + _qcardPageBorder + nameWidth)), InchesToPoints(valueHeight), formatOptions);

                // Rows are always one line high, so each group moves down 0.1667 in with a 10 pt
                // name font.
                top += valueHeight;
            }
            
            return top;
        }
        
        /// <summary>
        /// 72 points per inch: 0.75 in becomes 54 pt and 4.25 in becomes 306 pt.
        /// </summary>
        private float InchesToPoints(float inches)
        {
            return (float)(inches * 72);
        }

        /// <summary>
        /// Inverse of InchesToPoints; the 612 pt letter width gives 8.5 in. It takes a double so
        /// font sizes and measured widths can be passed straight in.
        /// </summary>
        private float PointsToInches(double points)
        {
            return (float)points / 72;
        }
    }
}
