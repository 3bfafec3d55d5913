using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// One page of search results plus what the caller needs to continue and to audit the search.
    /// </summary>
    public sealed class IntegrationDocumentSearchPage
    {
        public IList<IntegrationDocumentSearchItem> Items { get; set; }
        public DateTime SnapshotUtc { get; set; }
        public string NextCursor { get; set; }
        public bool CanDownload { get; set; }
        public string DocumentTypeName { get; set; }
        public IList<IntegrationDocumentSearchAuditValue> AuditValues { get; set; }
    }
}
