using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts {
	/// <summary>
	/// 'DocTypeFieldFieldChoices' groups DocTypeField choices together. This
	/// leverages the existing business objects DocType, DocTypeField, and DocTypeFieldChoices.
	/// </summary>
	[DataContract(Name = "DocTypeFieldFieldChoices", Namespace = Constants.DataContractsNamespace_20100101)]
	public class DocTypeFieldFieldChoices
	{
		/// <summary>
		/// 'DocTypeFieldId' indicates the GUID ID of the DocTypeField.
		/// </summary>
		[DataMember(Name = "DocTypeFieldId")]
		public Guid DocTypeFieldId { get; set; }
		/// <summary>
		/// 'FieldChoices' indicates the choices that belong to the DocTypeField. The
		/// choices are in string format.
		/// </summary>
		[DataMember(Name = "FieldChoices")]
		public List<string> FieldChoices { get; set; }
	}
}
