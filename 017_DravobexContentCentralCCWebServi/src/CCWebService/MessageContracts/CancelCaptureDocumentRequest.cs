/*
 * Request to cancel a capture. It identifies the capture only by the ReservedDocumentId Guid that
 * the begin capture reply carries.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "CancelCaptureDocumentRequest")]
   public class CancelCaptureDocumentRequest
   {
      [MessageBodyMember(Name = "ReservedDocumentId")]
      public Guid ReservedDocumentId { get; set; }
   }
}
