/*
 * Carries an edit request in both forms of the service. The MessageContract attributes shape the
 * SOAP body, and the DataContract attributes shape the JSON that the browser forms send in
 * reqJson.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.DataContracts;

namespace Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.CCContentDirectorService.MessageContracts
{
	/// <summary>
	/// Which document of which server to edit, for which user, with the token the server accepts for
	/// that user and a nonce from GetContentDirectorAuthenticationNonce.
	/// </summary>
	[MessageContract(WrapperName = "EditDocumentRequest", WrapperNamespace = WcfServicesConstants.CCContentDirectorServiceNamespace)]
	[DataContract]
	public class EditDocumentRequest
	{
		/// <summary>
		/// Order runs 0 to 4 in alphabetical order of the names. That matches the order
		/// DataContract serialization uses for members without their own Order, so the SOAP and
		/// JSON forms list the fields alike.
		/// </summary>
		[MessageBodyMember(Name = "AuthenticationNonce", Namespace = WcfServicesConstants.CCContentDirectorServiceNamespace, Order = 0)]
		[DataMember]
		public string AuthenticationNonce { get; set; }

		/// <summary>
		/// The test menu sends this as null and relies on the nonce alone.
		/// </summary>
		[MessageBodyMember(Name = "AuthenticationToken", Namespace = WcfServicesConstants.CCContentDirectorServiceNamespace, Order = 1)]
		[DataMember]
		public string AuthenticationToken { get; set; }

		[MessageBodyMember(Name = "DocumentId", Namespace = WcfServicesConstants.CCContentDirectorServiceNamespace, Order = 2)]
		[DataMember]
		public Guid DocumentId { get; set; }

		[MessageBodyMember(Name = "ServerInfo", Namespace = WcfServicesConstants.CCContentDirectorServiceNamespace, Order = 3)]
		[DataMember]
		public CCServerInfo ServerInfo { get; set; }

		[MessageBodyMember(Name = "UserId", Namespace = WcfServicesConstants.CCContentDirectorServiceNamespace, Order = 4)]
		[DataMember]
		public Guid UserId { get; set; }
	}
}
