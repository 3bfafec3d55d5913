/*
 * Carries one document's local path, display name, IDs and field values between callers and
 * KoiCore, which reads DocumentId.Value in both save and update.
 */
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using System;

namespace Dravobex.ContentCentral.OfficeIntegration
{
    public class KoiFileInformation
    {
        public string FileName { get; set; }

        /// <summary>
        /// KoiCore opens this as the local file path, while FileName is the name sent with a
        /// check-in or capture.
        /// </summary>
        public string FileLocation { get; set; }

        public Guid? DocumentId { get; set; }

        public Guid? CatalogId { get; set; }

        public Guid? DocumentTypeId { get; set; }

        public DocumentField[] DocumentFields { get; set; }
    }
}
