/*
 * Empty-bodied reply to a finish capture request; only the wrapper element is sent.
 */
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "FinishCaptureDocumentResponse")]
   public class FinishCaptureDocumentResponse
   {
   }
}
