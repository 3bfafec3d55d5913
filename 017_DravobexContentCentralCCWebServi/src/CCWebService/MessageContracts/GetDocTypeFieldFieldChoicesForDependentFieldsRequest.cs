/*
 * Request for the choices of a dependent document type field. It sends the field Guid, the parent
 * and own trigger values, and the current values of the source fields.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;


namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetDocTypeFieldFieldChoicesForDependentFieldsRequest")]
   public class GetDocTypeFieldFieldChoicesForDependentFieldsRequest
   {
      [MessageBodyMember(Name = "DocTypeFieldId")]
      public Guid DocTypeFieldId { get; set; }
      
      [MessageBodyMember(Name = "ParentTriggerValue")]
      public string ParentTriggerValue { get; set; }
      
      [MessageBodyMember(Name = "TriggerValue")]
      public string TriggerValue { get; set; }
      
      /// <summary>
      /// Order = 1 places SourceFieldValues after the other body members, which keep the default
      /// order.
      /// </summary>
      [MessageBodyMember(Order = 1, Name = "SourceFieldValues")]
      public DocumentField[] SourceFieldValues { get; set; }
   }
}
