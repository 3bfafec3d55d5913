using System;
using System.ServiceModel.Web;

using Dravobex.ClientServer;
using Dravobex.ClientServer.Settings;
using Dravobex.Core;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Documents;
using Dravobex.ContentCentral.BusinessObjects.Documents.AttachmentStorage;
using Dravobex.ContentCentral.BusinessObjects.Security;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;
using Dravobex.ContentCentral.BusinessObjects.Wizards;
using Dravobex.ContentCentral.BusinessObjects.Wizards.Fields;
using Dravobex.ContentCentral.BusinessObjects.Capture;

using System.IO;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts
{
    /// <summary>
    /// Pairs the upload's request info with the raw file stream. It is disposable so the owner can
    /// close Data once the upload has finished or failed.
    /// </summary>
    public interface IUploadCaptureDocumentFileRequest : IDisposable
    {
        UploadCaptureDocumentFileRequestInfo UploadCaptureDocumentFileRequestInfo { get; set; }
        Stream Data { get; set; }
    }
}
