/*
 * Request that completes a capture. It ties the reserved document Guid to its field values, its
 * naming and placement choices, and the user and document type it is filed under.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "FinishCaptureDocumentRequest")]
   public class FinishCaptureDocumentRequest
   {
      [MessageBodyMember(Name = "ReservedDocumentId")]
      public Guid ReservedDocumentId { get; set; }

      /// <summary>
      /// Fields takes DocumentField values, the same type that the dependent field choice and
      /// lookup requests send.
      /// </summary>
      [MessageBodyMember(Name = "Fields")]
      public IEnumerable<DocumentField> Fields { get; set; }

      [MessageBodyMember(Name = "Name")]
      public string Name { get; set; }

      [MessageBodyMember(Name = "Destination")]
      public CaptureDestination Destination { get; set; }

      /// <summary>
      /// FolderOverride and FileNameOverride are plain strings sent beside Destination; nothing in
      /// this contract checks them or combines them.
      /// </summary>
      [MessageBodyMember(Name = "FolderOverride")]
      public string FolderOverride { get; set; }

      [MessageBodyMember(Name = "FileNameOverride")]
      public string FileNameOverride { get; set; }

      /// <summary>
      /// The enum and Guid members fall back to their zero values, such as Guid.Empty, when left
      /// unset.
      /// </summary>
      [MessageBodyMember(Name = "ProcessingType")]
      public CaptureProcessingType ProcessingType { get; set; }

      [MessageBodyMember(Name = "UserId")]
      public Guid UserId { get; set; }

      [MessageBodyMember(Name = "DocTypeId")]
      public Guid DocTypeId { get; set; }
   }
}
