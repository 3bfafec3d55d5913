/*
 * Request to build a packet of QCards from a packet template, using field values, selections and
 * line items. The response returns an array of Barcodes and a single PdfUrl.
 */
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class CreateQCardPacketRequest
    {
        public Dictionary<string, FieldSelectionMutationRequest> FieldSelections { get; set; }
        public string PacketTemplateId { get; set; }
        public Dictionary<string, string> Fields { get; set; }
        /// <summary>
        /// Each line item is a string-to-string map, so row values arrive untyped.
        /// </summary>
        public List<Dictionary<string, string>> LineItems { get; set; }
        public bool IncludeEndOfDocumentCard { get; set; }
        public bool PerformLookupAtCapture { get; set; }
    }

    public class CreateQCardPacketResponse
    {
        public string[] Barcodes { get; set; }
        public string PdfUrl { get; set; }
    }
}
