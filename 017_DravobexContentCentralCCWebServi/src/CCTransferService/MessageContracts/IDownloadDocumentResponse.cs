/*
 * Pairs download response info with a content stream, and is disposable so that a holder can
 * release it when finished.
 */
using System;
using System.ServiceModel.Web;
using System.IO;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts
{
    public interface IDownloadDocumentResponse : IDisposable
    {
        DownloadDocumentResponseInfo DownloadDocumentResponseInfo { get; set; }
        Stream Data { get; set; }
    }
}
