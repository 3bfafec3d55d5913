/*
 * Request to create one QCard for a doc type, with field values, selections, line items and layout
 * options. The response carries the barcode, the QCard id and the PDF URL.
 */
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class CreateQCardRequest
    {
        public Dictionary<string, FieldSelectionMutationRequest> FieldSelections { get; set; }
        public string DocTypeId { get; set; }
        public Dictionary<string, string> Fields { get; set; }
        public List<Dictionary<string, string>> LineItems { get; set; }
        /// <summary>
        /// CodingTime and Destination are free-form strings; nothing in this type limits their
        /// values.
        /// </summary>
        public string CodingTime { get; set; }
        /// <summary>
        /// Plain int, so a value left out of the body deserializes as 0.
        /// </summary>
        public int PagesPerDocument { get; set; }
        public bool IncludeEndOfDocumentCard { get; set; }
        public string Destination { get; set; }
        public bool IsDocTypeQCard { get; set; }
        public bool PerformLookupAtCapture { get; set; }
    }

    public class CreateQCardResponse
    {
        public string Barcode { get; set; }
        public string QCardId { get; set; }
        public string PdfUrl { get; set; }
    }
}
