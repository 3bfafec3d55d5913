namespace Dravobex.ContentCentral.WebUI.DocumentDetail {

	#region Namespaces

	using BusinessObjects;
	using System;
	using System.Collections.Generic;
	using static BusinessObjects.XmlKeyedSection;

	#endregion

	public partial class DocumentProperties {

		/// <summary>
		/// The values a commit gathers from the page, held for ApplyToDocument (one document at a
		/// time); scriptContent collects the script it adds.
		/// </summary>
		private sealed partial class nx {

			internal DocumentProperties crj;
			internal DocPropsSettings docPropSettings;
			internal bool isMulti;
			internal Guid? currentDocTypeId;
			internal DocType currentDocType;
			internal DocTypeFieldCollection docTypeFields;
			internal Dictionary<Guid, string> dFieldsAndValuesFromUi;
			internal Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> dLineItemFieldsAndValuesFromUi;
			internal bool lineItemsLoaded;
			internal List<Guid> itemsToClear;
			internal Dictionary<Guid, Guid> approvalProcessesFromUi;
			internal Dictionary<Guid, Guid> approvalProcessUsersFromUi;
			internal bool useFilingRules;
			internal string scriptContent;
		}
	}
}
