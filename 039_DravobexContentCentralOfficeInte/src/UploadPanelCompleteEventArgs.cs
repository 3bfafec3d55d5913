using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;

namespace Dravobex.ContentCentral.OfficeIntegration.Display
{
    /// <summary>
    /// What the user chose in the upload window: where the document goes and its field values.
    /// </summary>
    public class UploadPanelCompleteEventArgs : EventArgs
    {
        public Guid CatalogId { get; set; }

        public Guid DocumentTypeId { get; set; }

        public List<DocumentField> DocumentFields { get; set; }

        public CaptureDestination Destination { get; set; }
    }
}
