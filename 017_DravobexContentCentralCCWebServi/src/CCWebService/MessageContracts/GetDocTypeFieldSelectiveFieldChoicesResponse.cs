/*
 * Reply that carries the selective field choices.
 */
using System.Collections.Generic;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetDocTypeFieldSelectiveFieldChoicesResponse")]
   public class GetDocTypeFieldSelectiveFieldChoicesResponse
   {
      /// <summary>
      /// The element on the wire is named DocTypeFields even though the property is FieldChoices;
      /// callers see the element name, not the property name.
      /// </summary>
      [MessageBodyMember(Name = "DocTypeFields")]
      public IEnumerable<DocTypeFieldSelectiveFieldChoices>
         FieldChoices
      {
         get; set;
      }
   }
}
