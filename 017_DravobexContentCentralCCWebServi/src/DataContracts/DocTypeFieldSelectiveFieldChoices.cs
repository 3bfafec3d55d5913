using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts {
	/// <summary>
	/// 'DocTypeFieldFieldChoices' groups selective DocTypeField choices together. This
	/// leverages the existing business objects DocType, DocTypeField, and DocTypeFieldChoices.
	/// </summary>
	[DataContract(Name = "DocTypeFieldSelectiveFieldChoices", Namespace = Constants.DataContractsNamespace_20100101)]
	public class DocTypeFieldSelectiveFieldChoices {
		/// <summary>
		/// 'DocTypeFieldId' indicates the GUID ID of the DocTypeField.
		/// </summary>
		[DataMember(Name = "DocTypeFieldId")]
		public Guid DocTypeFieldId { get; set; }
		/// <summary>
		/// 'ParentTriggerValue' indicates the trigger choice of the parent DocTypeField that 
		/// was selected which initiated this binding of trigger to choice. If this 
		/// is the initial invocation of the document capture form, this value should
		/// be null.
		/// </summary>
		[DataMember(Name = "ParentTriggerValue")]
		public string ParentTriggerValue { get; set; }
		/// <summary>
		/// 'TriggerValue' indicates the string value which trigger to the list
		/// of selective choices.
		/// </summary>
		[DataMember(Name = "TriggerValue")]
		public string TriggerValue { get; set; }
		/// <summary>
		/// 'FieldChoices' indicates the choices that belong to the DocTypeField. The
		/// choices are in string format.
		/// </summary>
		[DataMember(Name = "FieldChoices")]
		public List<string> FieldChoices { get; set; }
	}
}
