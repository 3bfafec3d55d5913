using System;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts
{
	/// <summary>
	/// DocType data contract is used for all Doc Type transmissions over the Content
	/// Central Web Services.
	/// </summary>
	[DataContract(Name = "DocType", Namespace = Constants.DataContractsNamespace_20100101)]
	public class DocType
	{
		/// <summary>
		/// 'CatalogId' specifies the parent Catalog.
		/// </summary>
		[DataMember(Name = "CatalogId")]
		public Guid CatalogId { get; set; }
		/// <summary>
		/// 'CatalogName' specifies the parent Catalog name.
		/// </summary>
		[DataMember(Name = "CatalogName")]
		public string CatalogName { get; set; }
		/// <summary>
		/// 'Description' specifies the Doc Type description.
		/// </summary>
		[DataMember(Name = "Description")]
		public string Description { get; set; }
		/// <summary>
		/// 'Id' specifies a unique identifier for the Doc Type.
		/// </summary>
		[DataMember(Name = "Id")]
		public Guid Id { get; set; }
		/// <summary>
		/// 'Name' specifies the name of the Doc Type.
		/// </summary>
		[DataMember(Name = "Name")]
		public string Name { get; set; }
	}
}
