/*
 * Reply that holds a jagged array, in which each inner array is a separate group of DocumentField
 * values.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetFieldLookupDocumentFieldsResponse")]
   public class GetFieldLookupDocumentFieldsResponse
   {
      [MessageBodyMember(Name = "FieldsArray")]
      public DocumentField[][] FieldsArray { get; set; }
   }
}
