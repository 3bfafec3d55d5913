/*
 * Reply to the catalogs-by-permission request, returning a sequence of Catalog values in a body
 * member named Catalogs.
 */
using System.Collections.Generic;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetCatalogsByPermissionResponse")]
   public class GetCatalogsByPermissionResponse
   {
      [MessageBodyMember(Name = "Catalogs")]
      public IEnumerable<Catalog> Catalogs { get; set; }
   }
}
