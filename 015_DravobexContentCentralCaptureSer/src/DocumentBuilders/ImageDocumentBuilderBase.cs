/*
 * Holds the PDF steps shared by builders that turn captured page images into documents.
 * BuildPdfDocument renders the pages to one PDF through the OCR plugin and then hands that file to
 * the subclass's FinishPdfDocument. If any step fails, it moves the pages to the unprocessable
 * folder and deletes their records instead of throwing. PerformZonalRecognition reads zone values
 * from the pages. RemoveZonalPages then strips pages whose removal zones produced a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition;
using Dravobex.ContentCentral.CaptureService.ResourceFiles;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.Graphics;
using O2S.Components.PDF4NET.Graphics.Shapes;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using System.Xml.XPath;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.DocumentBuilders
{
    public abstract class ImageDocumentBuilderBase : DocumentBuilderBase
    {
        #region Constructor

        public ImageDocumentBuilderBase(JobProcessor jobProcessor) : base(jobProcessor) { }

        #endregion

        #region Methods

        /// <summary>
        /// Runs after the PDF has been written to tmpPdfFilePath. Its exceptions are handled by the
        /// same recovery as build failures.
        /// </summary>
        protected abstract void FinishPdfDocument(CaptureJobSinglePageImageItemCollection documentPages, string tmpPdfFilePath, Dictionary<Guid, string> emailFields);

        protected void BuildPdfDocument(CaptureJobSinglePageImageItemCollection documentPages, string pdfFilePath, Dictionary<Guid, string> emailFields)
        {
            try
            {
                // The static flag is shared across builders. When it is set, one informational
                // event is written and the flag is cleared, so later builds skip this event.
                if (CaptureService.EnterpriseToStandardOcrEventLogged)
                {
                    string message = LocalizedResources.SR_CaptureService_EnhancedOcrEngine;
                    CaptureService.EnterpriseToStandardOcrEventLogged = false;
                    _jobProcessor.WriteEvent(message, EventLogEntryType.Information);
                }
                PdfBuilder pdfBuilder = PdfBuilder.CreatePluginInstance(_jobProcessor.OcrPlugin, _jobProcessor.WorkingFolder);
                pdfBuilder.BuildPdf(documentPages, pdfFilePath, _jobProcessor.GeneratePDFA);
                FinishPdfDocument(documentPages, pdfFilePath, emailFields);
            }
            catch (Exception ex)
            {
                try
                {
                    // Page files keep the input item's name when there is one page. With several
                    // pages, the name gets a one-based page suffix: input "scan.tif" with 3 pages
                    // becomes "scan_p1", "scan_p2" and "scan_p3". Each is then given the page's
                    // own extension.
                    bool multiPage = documentPages.Count > 1;
                    string firstFile = null;

                    for (int i = 0; i < documentPages.Count; i++)
                    {
                        CaptureJobSinglePageImageItem pageItem = documentPages[i];
                        string itemName = pageItem.UpToCaptureJobInputItemByCaptureJobInputItemId.Name;
                        if (multiPage) itemName = Path.GetFileNameWithoutExtension(itemName) + "_p" + (i + 1);
                        string path = Path.Combine(_jobProcessor.UnprocessableFolderBase, itemName);
                        path = Path.ChangeExtension(path, pageItem.Extension);
                        path = FilePath.ConstructFilePath(path, true);
                        pageItem.ItemDataToFile(path, true);

                        // The first written path is the one reported in the message. It stays null
                        // when there are no pages.
                        if (firstFile == null) firstFile = path;
                    }

                    // Page records are deleted only after every page file has been written out. A
                    // write failure therefore leaves the records in place and goes to the outer
                    // recovery catch.
                    documentPages.MarkAllAsDeleted();
                    documentPages.Save();

                    // Deleting the parent input item of the first page is best effort. Its failure
                    // is ignored so the unprocessed-file message below is still sent.
                    try
                    {
                        CaptureJobInputItem newItem = new CaptureJobInputItem();
                        if (newItem.LoadByPrimaryKey(documentPages[0].CaptureJobInputItemId.Value))
                        {
                            newItem.MarkAsDeleted();
                            newItem.Save();
                        }
                    }
                    catch { }

                    UnprocessedFileMessenger.SendMessage(UnprocessedType.PDFBuildError, firstFile, ex.Message);
                }
                catch (Exception recoveryException)
                {
                    // Both the original build error and the recovery error go into one log entry.
                    // A logging failure is swallowed, so this method never throws from its catch
                    // path.
                    try
                    {
                        LogHelper.Log(string.Format("Capture document build failed and recovery to the unprocessable folder also failed. Build error: {0} Recovery error: {1}", ex, recoveryException), TraceEventType.Error, "Capture Service");
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// In the Standard edition, a null OCR processor and Guid.Empty are used, so only barcode
        /// zones are read. Other editions use the plugin OCR engine with docTypeId, falling back to
        /// the job's DocTypeId. Both paths pass the job processor's WriteEvent to the recognition
        /// processor for reporting.
        /// </summary>
        protected RecognitionZoneCollection PerformZonalRecognition(Guid? docTypeId, CaptureJobSinglePageImageItemCollection documentPages, Dictionary<Guid, string> currentFieldsToUpdate, bool validateResults)
        {
            ZonalOcrProcessor ocrProcessor = ZonalProcessorBase.CreateNullZonalOcrInstance(); ;
            Guid docTypeToUse = Guid.Empty;
            if (_jobProcessor.Edition != ContentCentralEdition.Standard)
            {
                if (CaptureService.EnterpriseToStandardOcrEventLogged)
                {
                    string message = LocalizedResources.SR_CaptureService_EnhancedOcrEngine;
                    CaptureService.EnterpriseToStandardOcrEventLogged = false;
                    _jobProcessor.WriteEvent(message, EventLogEntryType.Information);
                }
                ocrProcessor = ZonalProcessorBase.CreatePluginZonalOcrInstance(_jobProcessor.OcrPlugin, _jobProcessor.WorkingFolder);
                docTypeToUse = docTypeId ?? _jobProcessor.CaptureJob.DocTypeId.Value;
            }
            ZonalBarcodeProcessor barcodeProcessor = ZonalProcessorBase.CreateZonalBarcodeInstance(_jobProcessor.WorkingFolder);

            ZonalRecognitionProcessor zonalProcessor =
                new ZonalRecognitionProcessor(ocrProcessor, barcodeProcessor, _jobProcessor.WriteEvent);
            return zonalProcessor.PerformZonalRecognition(docTypeToUse, documentPages, currentFieldsToUpdate, validateResults);
        }

        protected void RemoveZonalPages(string pdfFilePath, RecognitionZoneCollection recognitionZones, string OriginalFileName)
        {
            try
            {
                // Keeps only zones that produced a non-empty result and whose Tag is a
                // DocTypeFieldRecognitionZone. Zones with a null result count as empty.
                IEnumerable<DocTypeFieldRecognitionZone> removalZonesWithResults = recognitionZones.Where(rz => (rz.Result ?? "").Length > 0).Select(rz => rz.Tag as DocTypeFieldRecognitionZone).Where(z => (object)z != null);
                // Page numbers are one-based and sorted highest first, so removing one page never
                // shifts the index of a page still to be removed. With pages 2 and 4 of 5, page 4
                // is removed first and page 2 is still at index 1. Distinct drops repeats when
                // several zones on one page ask for removal.
                IEnumerable<int> zonalRemovePageNumbers = removalZonesWithResults.Where(z => (z.ZonalRemovePage == true && z.Enabled == true && z.PageNumber.HasValue)).OrderByDescending(z => z.PageNumber.Value).Select(z => z.PageNumber.Value).Distinct();
                if (zonalRemovePageNumbers.Count() > 0)
                {
                    using (PDFDocument pdfDoc = FileConverter.OpenPdfDocumentWithRepair(pdfFilePath))
                    {
                        pdfDoc.SerialNumber = "PDF4NET-SERIAL-NUMBER-PLACEHOLDER";
                        foreach (int pageNumber in zonalRemovePageNumbers)
                        {
                            // A page number past the current page count is logged as a warning and
                            // skipped instead of failing the whole removal.
                            if (pdfDoc.Pages.Count >= pageNumber)
                            {
                                pdfDoc.Pages.RemoveAt(pageNumber - 1);
                                LogHelper.Log(OriginalFileName + ": removed page " + pageNumber + " because a qualified recognition zone on that page is set to remove the page from the document.", TraceEventType.Information, "Capture Service");
                            }
                            else
                            {
                                LogHelper.Log(OriginalFileName + ": a recognition zone asked to remove page " + pageNumber + " but the document has only " + pdfDoc.Pages.Count + " page(s); the page was left in place.", TraceEventType.Warning, "Capture Service");
                            }
                        }
                        // If every page was removed, the in-memory document is not saved. Instead,
                        // the file at pdfFilePath is copied under the original name, with a .pdf
                        // extension, into the no-zonal unprocessable folder and reported as an
                        // empty PDF.
                        if (pdfDoc.Pages.Count() == 0)
                        {
                            LogHelper.Log(OriginalFileName + " was a single page item that was requested for the first page to be removed.", TraceEventType.Warning, "Capture Service");
                            string pagelessPath = Path.Combine(_jobProcessor.UnprocessableFolderNoZonal, Path.GetFileName(OriginalFileName));
                            pagelessPath = Path.ChangeExtension(pagelessPath, ".pdf");
                            pagelessPath = FilePath.ConstructFilePath(pagelessPath, true);
                            File.Copy(pdfFilePath, pagelessPath, true);
                            UnprocessedFileMessenger.SendMessage(UnprocessedType.EmptyPDF, pagelessPath, null);
                        }
                        else if (_jobProcessor.GeneratePDFA)
                        {
                            // With PDF/A output, the conversion takes over the open document and
                            // writes the result to pdfFilePath. Otherwise the edited document
                            // overwrites the same file.
                            PdfGeneration.ConvertToPdfA_1b_DisposingInputPDF(pdfDoc, pdfFilePath);
                        }
                        else
                        {
                            pdfDoc.Save(pdfFilePath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are not rethrown. Each exception in the inner-exception chain is appended
                // under its own heading and written as one error event, and the caller goes on
                // with whatever file is on disk.
                string msg = LocalizedResources.SR_CaptureService_UnexpectedError;
                msg += "== " + LocalizedResources.SR_CaptureService_Exception + " ==" + Environment.NewLine;
                msg += ex.ToString() + Environment.NewLine + Environment.NewLine;
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    msg += "== " + LocalizedResources.SR_CaptureService_InnerException + " ==" + Environment.NewLine;
                    msg += ex.ToString() + Environment.NewLine + Environment.NewLine;
                }
                _jobProcessor.WriteEvent(msg, EventLogEntryType.Error);
            }
        }

        #endregion
    }
}
