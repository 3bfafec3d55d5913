/*
 * Reply to the document types request, returning a sequence of DocType values in a body member
 * named DocTypes.
 */
using System.Collections.Generic;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetDocTypesByPermissionResponse")]
   public class GetDocTypesByPermissionResponse
   {
      [MessageBodyMember(Name = "DocTypes")]
      public IEnumerable<DocType> DocTypes { get; set; }
   }
}
