/*
 * Plain serializable data carriers for exporting search results. A request names the documents or
 * content items, the requesting user, grid type, column descriptors and output format. A response
 * reports success or an error message, plus the file name and download token. A column descriptor
 * pairs a key with its localized header and field type.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class ExportSearchResultsRequest
    {
        public List<Guid> DocumentIds { get; set; }
        public Guid UserId { get; set; }
        public string GridType { get; set; }
        public List<ExportColumnDescriptor> Columns { get; set; }
        public string Format { get; set; }
        /// <summary>
        /// Line items are exported unless a caller sets this to false.
        /// </summary>
        public bool IncludeLineItems { get; set; } = true;
        public bool IsPostScanDocumentExport { get; set; }

        public List<Guid> ContentItemIds { get; set; }
    }

    [Serializable]
    public class ExportSearchResultsResponse
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public string FileName { get; set; }
        public string DownloadToken { get; set; }
    }

    [Serializable]
    public class ExportColumnDescriptor
    {
        public string Key { get; set; }
        public string LocalizedHeader { get; set; }
        public string FieldType { get; set; }
    }
}
