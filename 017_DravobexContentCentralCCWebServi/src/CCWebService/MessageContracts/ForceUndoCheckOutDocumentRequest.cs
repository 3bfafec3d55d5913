/*
 * Request to force an undo of a checkout. Unlike the plain undo request, it carries only the
 * document Guid and no UserId.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "ForceUndoCheckOutDocumentRequest")]
   public class ForceUndoCheckOutDocumentRequest
   {
      [MessageBodyMember(Name = "DocumentId")]
      public Guid DocumentId { get; set; }
   }
}
