using System;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts {
	/// <summary>
	/// 'UploadCaptureDocumentFileRequestInfo' groups together the necessary information to query the CCFB
	/// server concerning which document file to upload. Currently we only support sending one
	/// file at a time.
	/// </summary>
	[DataContract(Name = "UploadCaptureDocumentFileRequestInfo", Namespace = Constants.DataContractsNamespace_20100101)]
	public class UploadCaptureDocumentFileRequestInfo
	{
		/// <summary>
		/// 'Name' indicates the name of the file to upload. Non-web safe alpha numeric characters
		/// in the file's name will be removed when the file name is transmitted to the CCFB server.
		/// </summary>
		[DataMember(Name="Name")]
		public string Name { get; set; }
		/// <summary>
		/// 'Length' indicates the size of the file.
		/// </summary>
		[DataMember(Name = "Length")]
		public long Length { get; set; }
		/// <summary>
		/// When the file is stored on the Content Central DocStore, its Id is used 
		/// to locate the file in the DocStore when the file is uploaded and the file's Id is needed.
		/// </summary>
		[DataMember(Name = "ReservedDocumentId")]
		public Guid ReservedDocumentId { get; set; }
	}
}
