/*
 * Request for a field lookup on one document type, sending the document type Guid together with a
 * sequence of the document's current field values.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetFieldLookupDocumentFieldsRequest")]
   public class GetFieldLookupDocumentFieldsRequest
   {
      [MessageBodyMember(Name = "DocTypeId")]
      public Guid DocTypeId { get; set; }

      [MessageBodyMember(Name = "DocumentFields")]
      public IEnumerable<DocumentField> DocumentFields { get; set; }
   }
}
