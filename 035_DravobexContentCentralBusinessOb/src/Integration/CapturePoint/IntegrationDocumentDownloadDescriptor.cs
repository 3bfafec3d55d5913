using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// The current file of a document resolved for download, with the service identity to audit.
    /// </summary>
    public sealed class IntegrationDocumentDownloadDescriptor
    {
        public Guid DocumentId { get; set; }
        public string Path { get; set; }
        public string Filename { get; set; }
        public Guid ServiceUserId { get; set; }
        public string ServiceUserName { get; set; }
    }
}
