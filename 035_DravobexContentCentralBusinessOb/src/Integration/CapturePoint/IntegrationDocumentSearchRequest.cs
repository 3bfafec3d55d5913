using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// Exact-value document search in one document type. A blank CatalogId is filled from the
    /// document type; Cursor is null for the first page.
    /// </summary>
    public sealed class IntegrationDocumentSearchRequest
    {
        public Guid CatalogId { get; set; }
        public Guid DocumentTypeId { get; set; }
        public IList<IntegrationDocumentSearchValue> Values { get; set; }
        public int PageSize { get; set; }
        public string Cursor { get; set; }
    }
}
