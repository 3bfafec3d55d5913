/*
 * Pairs capture upload request info with the uploaded file's content stream, and is disposable so
 * that a holder can release it when finished.
 */
using System;
using System.ServiceModel.Web;


using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

using System.IO;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts
{
    public interface IUploadCaptureDocumentFileRequest : IDisposable
    {
        UploadCaptureDocumentFileRequestInfo UploadCaptureDocumentFileRequestInfo { get; set; }
        /// <summary>
        /// The file content itself; the request info above only describes it.
        /// </summary>
        Stream Data { get; set; }
    }
}
