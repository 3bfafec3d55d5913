/*
 * Declares the document transfer operations on top of the base transfer contract: download,
 * check-in and capture-file upload. Each one is reachable over SOAP by its explicit operation name
 * and over REST as a POST whose URI template is that same name.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService
{
    /// <summary>
    /// The namespace qualifies this contract's operations and messages in the WSDL and on the wire.
    /// </summary>
    [ServiceContract(Name = "ICCTransferService",
        Namespace = "http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/")]
    public interface ICCTransferService : ICCTransferServiceBase
    {
        [OperationContract(Name = "DownloadDocument")]
        [WebInvoke(Method = "POST", UriTemplate = "DownloadDocument")]
        DownloadDocumentResponse DownloadDocument(DownloadDocumentRequest req);

        [OperationContract(Name = "CheckInDocument")]
        [WebInvoke(Method = "POST", UriTemplate = "CheckInDocument")]
        CheckInDocumentResponse CheckInDocument(CheckInDocumentRequest req);

        [OperationContract(Name = "UploadCaptureDocumentFile")]
        [WebInvoke(Method = "POST", UriTemplate = "UploadCaptureDocumentFile")]
        UploadCaptureDocumentFileResponse UploadCaptureDocumentFile(UploadCaptureDocumentFileRequest req);
    }
}
