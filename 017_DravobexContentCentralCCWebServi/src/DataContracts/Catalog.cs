using System;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts
{
	/// <summary>
	/// DocCatalog (Catalog) data contract is used for all Catalog transmissions
	/// over the Content Central Web Services.
	/// </summary>
	[DataContract(Name = "Catalog", Namespace = Constants.DataContractsNamespace_20100101)]
	public class Catalog
	{
		[DataMember(Name = "Id")]
		public Guid Id
		{
			get;
			set;
		}
		[DataMember(Name = "Name")]
		public string Name
		{
			get;
			set;
		}
		[DataMember(Name = "Description")]
		public string Description
		{
			get;
			set;
		}
		/// <summary>
		/// Order = 1 serializes DefaultDocType after the unordered members. Those are written
		/// first, alphabetically: Description, Id, Name.
		/// </summary>
		[DataMember(Name = "DefaultDocType", Order = 1)]
		public DocType DefaultDocType
		{
			get;
			set;
		}
	}
}
