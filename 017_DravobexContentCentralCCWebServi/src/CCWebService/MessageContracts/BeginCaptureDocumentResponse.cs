/*
 * Reply to a begin capture call, returning a Guid; the finish and cancel capture requests carry a
 * field with the same ReservedDocumentId name.
 */
using System;
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "BeginCaptureDocumentResponse")]
   public class BeginCaptureDocumentResponse
   {
      [MessageBodyMember(Name = "ReservedDocumentId")]
      public Guid ReservedDocumentId { get; set; }
   }
}
