using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// The rows returned for one page and the row the next cursor resumes after (null when the
    /// search is finished).
    /// </summary>
    public sealed class IntegrationDocumentSearchWindow
    {
        public IList<IntegrationDocumentSearchItem> Items { get; set; }
        public IntegrationDocumentSearchItem CursorBoundary { get; set; }
    }
}
