/*
 * Reply that returns the fields of the requested document type as a sequence of DocTypeField
 * values under DocTypeFields.
 */
using System.Collections.Generic;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetDocTypeFieldsResponse")]
   public class GetDocTypeFieldsResponse
   {
      [MessageBodyMember(Name = "DocTypeFields")]
      public IEnumerable<DocTypeField> DocTypeFields { get; set; }
   }
}
