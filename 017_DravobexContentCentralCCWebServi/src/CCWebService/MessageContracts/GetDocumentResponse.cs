/*
 * Reply that carries the fetched document as a single Document body member.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetDocumentResponse")]
   public class GetDocumentResponse
   {
      [MessageBodyMember(Name = "Document")]
      public Document Document { get; set; }
   }
}
