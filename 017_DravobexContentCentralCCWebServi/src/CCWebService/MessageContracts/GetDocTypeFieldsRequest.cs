/*
 * Request for the fields defined on one document type, identified by DocTypeId.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetDocTypeFieldsRequest")]
   public class GetDocTypeFieldsRequest
   {
      [MessageBodyMember(Name = "DocTypeId")]
      public Guid DocTypeId { get; set; }
   }
}
