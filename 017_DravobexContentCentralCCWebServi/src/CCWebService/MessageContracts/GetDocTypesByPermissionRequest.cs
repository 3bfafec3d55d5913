/*
 * Request for the document types on which a user holds a given permission within one catalog,
 * keyed by the permission value, the user Guid and the catalog Guid.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetDocTypesByPermissionRequest")]
   public class GetDocTypesByPermissionRequest
   {
      [MessageBodyMember(Name = "DocTypePermission")]
      public DocTypePermission DocTypePermission { get; set; }

      [MessageBodyMember(Name = "UserId")]
      public Guid UserId { get; set; }

      [MessageBodyMember(Name = "CatalogId")]
      public Guid CatalogId { get; set; }
   }
}
