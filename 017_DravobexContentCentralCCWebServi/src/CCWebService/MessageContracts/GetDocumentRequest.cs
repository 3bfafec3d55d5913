/*
 * Request to fetch one document for one user; both ids are Guids and are Guid.Empty when unset.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetDocumentRequest")]
   public class GetDocumentRequest
   {
      [MessageBodyMember(Name = "DocumentId")]
      public Guid DocumentId { get; set; }

      [MessageBodyMember(Name = "UserId")]
      public Guid UserId { get; set; }
   }
}
