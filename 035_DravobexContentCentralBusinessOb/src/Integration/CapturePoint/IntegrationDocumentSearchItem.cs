using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// One document found by a search, with its current major version's file, if any.
    /// </summary>
    public sealed class IntegrationDocumentSearchItem
    {
        public Guid Id { get; set; }
        public Guid CatalogId { get; set; }
        public Guid DocumentTypeId { get; set; }
        public string DocumentTypeName { get; set; }
        public string Filename { get; set; }
        public long ByteLength { get; set; }
        public Guid? VersionId { get; set; }
        public string VersionNumber { get; set; }
        public DateTime CreatedUtc { get; set; }
        public DateTime ModifiedUtc { get; set; }
    }
}
