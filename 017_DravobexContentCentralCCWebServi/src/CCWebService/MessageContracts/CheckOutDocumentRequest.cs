/*
 * Request to check out one document for one user, with both identified by Guids.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "CheckOutDocumentRequest")]
   public class CheckOutDocumentRequest
   {
      /// <summary>
      /// A Guid left unset stays Guid.Empty, and that value is what gets serialized.
      /// </summary>
      [MessageBodyMember(Name = "DocumentId")]
      public Guid DocumentId { get; set; }

      [MessageBodyMember(Name = "UserId")]
      public Guid UserId { get; set; }
   }
}
