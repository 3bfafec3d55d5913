/*
 * Reply to a checkout, wrapping the outcome in a single CheckOutDocumentResult body member named
 * Result.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "CheckOutDocumentResponse")]
   public class CheckOutDocumentResponse
   {
      [MessageBodyMember(Name = "Result")]
      public CheckOutDocumentResult Result { get; set; }
   }
}
