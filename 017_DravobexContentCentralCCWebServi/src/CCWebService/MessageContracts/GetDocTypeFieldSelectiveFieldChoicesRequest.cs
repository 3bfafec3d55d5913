/*
 * Request for the selective choices of one document type field, sent together with the current
 * source field values.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetDocTypeFieldSelectiveFieldChoicesRequest")]
   public class GetDocTypeFieldSelectiveFieldChoicesRequest
   {
      [MessageBodyMember(Name = "DocTypeFieldId")]
      public Guid DocTypeFieldId { get; set; }

      /// <summary>
      /// Order = 1 places SourceFieldValues after DocTypeFieldId in the message body.
      /// </summary>
      [MessageBodyMember(Order = 1, Name = "SourceFieldValues")]
      public DocumentField[] SourceFieldValues { get; set; }
   }
}
