/*
 * Request for catalogs, filtered by a DocTypePermission value for the given user Guid.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetCatalogsByPermissionRequest")]
   public class GetCatalogsByPermissionRequest
   {
      [MessageBodyMember(Name = "DocTypePermission")]
      public DocTypePermission DocTypePermission { get; set; }

      /// <summary>
      /// If UserId is never set, it goes out as Guid.Empty.
      /// </summary>
      [MessageBodyMember(Name = "UserId")]
      public Guid UserId { get; set; }
   }
}
