namespace Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Name="Language", Namespace="http://www.dms-vendor.example/services/ContentCentral/DataContracts/2010/01/01/")]
	public enum Language : int {

		[System.Runtime.Serialization.EnumMember()]
		EN_US = 0,

		[System.Runtime.Serialization.EnumMember()]
		FR_CA = 1,

		[System.Runtime.Serialization.EnumMember()]
		ES = 2,

		[System.Runtime.Serialization.EnumMember()]
		AR_SA = 3,

		[System.Runtime.Serialization.EnumMember()]
		PT_BR = 4,

		[System.Runtime.Serialization.EnumMember()]
		NL = 5,
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Name="UndoCheckOutDocumentResult", Namespace="http://www.dms-vendor.example/services/ContentCentral/DataContracts/2010/01/01/")]
	public enum UndoCheckOutDocumentResult : int {

		[System.Runtime.Serialization.EnumMember()]
		Success = 0,

		[System.Runtime.Serialization.EnumMember()]
		CheckedOutByDifferentUser = 1,
	}

}
