/*
 * Reply to an undo checkout, wrapping the outcome in an UndoCheckOutDocumentResult named Result,
 * in the same way as the checkout reply.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "UndoCheckOutDocumentResponse")]
   public class UndoCheckOutDocumentResponse
   {
      [MessageBodyMember(Name = "Result")]
      public UndoCheckOutDocumentResult Result { get; set; }
   }
}
