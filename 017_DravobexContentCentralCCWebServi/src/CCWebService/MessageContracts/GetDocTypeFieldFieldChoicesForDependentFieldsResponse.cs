/*
 * Reply to the dependent field choices request, returning a sequence of DocTypeFieldFieldChoices
 * values under the element name FieldChoices.
 */
using System.Collections.Generic;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;


namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetDocTypeFieldFieldChoicesForDependentFieldsResponse")]
   public class GetDocTypeFieldFieldChoicesForDependentFieldsResponse
   {
      [MessageBodyMember(Name = "FieldChoices")]
      public IEnumerable<DocTypeFieldFieldChoices> FieldChoices { get; set; }
   }
}
