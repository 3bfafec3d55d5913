/*
 * Reply that holds a single UserDefaultDocType value.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetUserDefaultDocTypeForCatalogResponse")]
   public class GetUserDefaultDocTypeForCatalogResponse
   {
      /// <summary>
      /// The element name is the plural UserDefaultDocTypes, while the property holds only one
      /// value.
      /// </summary>
      [MessageBodyMember(Name = "UserDefaultDocTypes")]
      public UserDefaultDocType UserDefaultDocType { get; set; }
   }
}
