/*
 * Request to undo a checkout for one document and one user; the forced variant leaves out the
 * user.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "UndoCheckOutDocumentRequest")]
   public class UndoCheckOutDocumentRequest
   {
      [MessageBodyMember(Name = "DocumentId")]
      public Guid DocumentId { get; set; }

      [MessageBodyMember(Name = "UserId")]
      public Guid UserId { get; set; }
   }
}
