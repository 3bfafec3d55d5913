using System;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts {
	[DataContract(Name = "ContentDirectorRequesterCredentials", Namespace = Constants.DataContractsNamespace_20100101)]
	public class ContentDirectorRequesterCredentials
	{	
		#region Public Properties
		/// <summary>
		/// The 'AuthenticationNonce' indicates the GUID which was used to create the 'AuthenticationToken'
		/// </summary>
		[DataMember(Name = "AuthenticationNonce")]
		public string AuthenticationNonce { get; set; }
		/// <summary>
		/// Indicates the Token Credentials from CTRC
		/// </summary>
		[DataMember(Name = "AuthenticationToken")]
		public string AuthenticationToken { get; set; }
		/// <summary>
		/// This must name an existing user. Authentication checks only UserId and
		/// AuthenticationToken; AuthenticationNonce is not read there.
		/// </summary>
		[DataMember(Name = "UserId")]
		public Guid UserId { get; set; }
		#endregion
	}
}
