/*
 * Request to begin a document capture; it has no body members, so only the empty wrapper element
 * is sent.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "BeginCaptureDocumentRequest")]
   public class BeginCaptureDocumentRequest
   {
   }
}
