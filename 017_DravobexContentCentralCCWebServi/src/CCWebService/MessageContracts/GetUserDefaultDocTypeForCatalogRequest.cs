/*
 * Request for a user's default document type within one catalog, keyed by the user Guid and the
 * catalog Guid, both of which are Guid.Empty if unset.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetUserDefaultDocTypeForCatalogRequest")]
   public class GetUserDefaultDocTypeForCatalogRequest
   {
      [MessageBodyMember(Name = "UserId")]
      public Guid UserId { get;set; }
      [MessageBodyMember(Name = "CatalogId")]
      public Guid CatalogId { get; set; }
   }
}
