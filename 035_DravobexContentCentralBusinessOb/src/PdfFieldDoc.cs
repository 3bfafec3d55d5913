/*
 * Maps metadata fields onto a PDF's document information dictionary through PDF4NET. The six
 * standard keys, Author, Creator, Keywords, Producer, Subject and Title, are matched by
 * lower-cased name to the typed properties, and every other name goes to the custom properties.
 * Close either saves in place, saving as PDF/A when that was requested at construction, or just
 * disposes the document.
 */
using System;
using O2S.Components.PDF4NET;

namespace Dravobex.ContentCentral.BusinessObjects {

    public class PdfFieldDoc : FieldDoc {

        private PDFDocument pdfDoc;
        private bool generatePDFA;
        private string docPath = "";

        public PdfFieldDoc(string DocPath, bool? GeneratePDFA) {
            docPath = DocPath;
            pdfDoc = new PDFDocument(docPath);
            pdfDoc.SerialNumber = "PDF4NET-SERIAL-NUMBER-PLACEHOLDER";
            pdfDoc.PageLayout = PDFPageLayout.OneColumn;
            // A null GeneratePDFA leaves generatePDFA at its default false, so Close does a plain
            // save.
            if (GeneratePDFA != null) {
                generatePDFA = (bool)GeneratePDFA;
            }
        }

        /// <summary>
        /// The check is case-insensitive: "Producer" and "PRODUCER" both return true, and any other
        /// name returns false.
        /// </summary>
        public override bool IsFieldReadOnly(string FieldName) {
            string fieldName = FieldName.ToLower();
            if (fieldName == "producer") {
                return true;
            }
            return false;
        }

        public override string GetFieldData(string FieldName) {
            object obj = null;
            if (pdfDoc.DocumentInformation != null) {
                switch (FieldName.ToLower()) {
                    case "author":
                        obj = pdfDoc.DocumentInformation.Author;
                        break;
                    case "creator":
                        obj = pdfDoc.DocumentInformation.Creator;
                        break;
                    case "keywords":
                        obj = pdfDoc.DocumentInformation.Keywords;
                        break;
                    case "producer":
                        obj = pdfDoc.DocumentInformation.Producer;
                        break;
                    case "subject":
                        obj = pdfDoc.DocumentInformation.Subject;
                        break;
                    case "title":
                        obj = pdfDoc.DocumentInformation.Title;
                        break;
                    default:
                        // PDF names escape a space as "#20", so "Project Code" is looked up as
                        // "Project#20Code"; a missing dictionary or a null value yields "".
                        obj = pdfDoc.DocumentInformation.CustomProperties[
                            FieldName.Replace(" ", "#20")];
                        break;
                }
                if (obj != null) {
                    return obj.ToString();
                }
            }
            return "";
        }

        public override void SetFieldData(string FieldName, string Data) {
            // A missing information dictionary is created here, so that any setter below has
            // somewhere to write.
            if (pdfDoc.DocumentInformation == null) {
                pdfDoc.DocumentInformation = new PDFDocumentInformation();
            }
            switch (FieldName.ToLower()) {
                case "author":
                    pdfDoc.DocumentInformation.Author = Data;
                    break;
                case "creator":
                    pdfDoc.DocumentInformation.Creator = Data;
                    break;
                case "keywords":
                    pdfDoc.DocumentInformation.Keywords = Data;
                    break;
                // Producer matches IsFieldReadOnly: a value given for it is ignored without error.
                case "producer":
                    break;
                case "subject":
                    pdfDoc.DocumentInformation.Subject = Data;
                    break;
                case "title":
                    pdfDoc.DocumentInformation.Title = Data;
                    break;
                default:
                    // The custom property name is stored exactly as passed, with no "#20"
                    // replacement.
                    pdfDoc.DocumentInformation.CustomProperties[FieldName] = Data;
                    break;
            }
        }

        public override void Close(bool SaveBeforeClose) {
            if (SaveBeforeClose) {
                // flag means pdfDoc still needs disposing. It stays true unless the PDF/A
                // conversion returns normally, so the plain-save path and a failed conversion both
                // dispose it in finally.
                bool flag = true;
                try {
                    if (generatePDFA) {
                        Imaging.Pdf.PdfGeneration.ConvertToPdfA_1b_DisposingInputPDF(
                            pdfDoc, docPath);
                        // After a completed conversion, pdfDoc is not disposed again here.
                        flag = false;
                    } else {
                        pdfDoc.Save(docPath);
                    }
                } catch (OutOfMemoryException exc) {
                    LogHelper.Log(exc, System.Diagnostics.TraceEventType.Warning, "PDF");
                } finally {
                    if (flag) {
                        try {
                            pdfDoc.Dispose();
                        } catch (Exception exc) {
                            LogHelper.Log(exc, System.Diagnostics.TraceEventType.Warning, "PDF");
                        }
                    }
                }
            } else {
                // Without saving, the document is only disposed; an exception from Dispose is
                // logged as a warning, not thrown.
                try {
                    pdfDoc.Dispose();
                } catch (Exception exc) {
                    LogHelper.Log(exc, System.Diagnostics.TraceEventType.Warning, "PDF");
                }
            }
        }
    }
}
