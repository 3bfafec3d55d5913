/*
 * Empty-bodied reply to a cancel capture request; only the wrapper element is sent.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "CancelCaptureDocumentResponse")]
   public class CancelCaptureDocumentResponse
   {
   }
}
