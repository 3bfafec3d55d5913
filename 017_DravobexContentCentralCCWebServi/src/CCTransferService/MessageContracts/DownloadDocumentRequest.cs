using System;
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts
{
	/// <summary>
	/// Permissions are evaluated for UserId, not for the authenticated caller, once the caller may
	/// act for that user.
	/// </summary>
	[MessageContract(WrapperName = "DownloadDocumentRequest")]
	public class DownloadDocumentRequest
	{
		#region Properties
		/// <summary>
		/// The ID of the target document to download.
		/// </summary>
		[MessageBodyMember(Name = "DocumentId")]
		public Guid DocumentId { get; set; }
		/// <summary>
		/// The ID of the user context to use when download the document.
		/// </summary>
		[MessageBodyMember(Name = "UserId")]
		public Guid UserId { get; set; }

		#endregion
	}
}
