/*
 * Defines the response shapes for a paged integration document search. A page holds a list of item
 * rows, a cursor string and a UTC snapshot time, and each item is a flat record of ids, names,
 * byte size, optional version details and a download link. Both classes are sealed property bags
 * with no logic.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Models
{
    /// <summary>
    /// Page of document search results for integrations.
    /// </summary>
    public sealed class IntegrationDocumentSearchPageResponse
    {
        public IList<IntegrationDocumentSearchItemResponse> Items { get; set; }
        public string NextCursor { get; set; }
        public DateTime SnapshotUtc { get; set; }
    }

    /// <summary>
    /// Minimal document row for integration search API.
    /// </summary>
    public sealed class IntegrationDocumentSearchItemResponse
    {
        public Guid Id { get; set; }
        public Guid CatalogId { get; set; }
        public Guid DocumentTypeId { get; set; }
        public string DocumentTypeName { get; set; }
        public string Filename { get; set; }
        public long ByteLength { get; set; }
        /// <summary>
        /// VersionId is nullable, so an item can be returned with no version id.
        /// </summary>
        public Guid? VersionId { get; set; }
        public string VersionNumber { get; set; }
        public DateTime CreatedUtc { get; set; }
        public DateTime ModifiedUtc { get; set; }
        public string DownloadUrl { get; set; }
    }
}
