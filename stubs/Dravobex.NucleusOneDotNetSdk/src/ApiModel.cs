// Stand-in for the cloud service SDK's ApiModel namespace: the JSON shapes sent to and read from the service.
using System;
using System.Collections.Generic;

namespace Dravobex.NucleusOneDotNetSdk.ApiModel
{
	[Serializable]
	public class OrganizationMember
	{
		public string Id { get; set; }

		public string UserEmail { get; set; }
	}

	[Serializable]
	public class ProjectMember
	{
		public string Id { get; set; }

		public string UserEmail { get; set; }
	}

	[Serializable]
	public class FieldListItem
	{
		public string ParentValue { get; set; }

		public string Value { get; set; }
	}

	[Serializable]
	public class Field
	{
		public string Id { get; set; }

		public string ParentFieldId { get; set; }

		public string Name { get; set; }

		public string Label { get; set; }

		public string Type { get; set; }

		/// <summary>True for a field the project defines on its folders rather than on documents.</summary>
		public bool IsFolderField { get; set; }

		public bool DisplaySelectionList { get; set; }

		public bool SelectionListIsDependent { get; set; }

		public bool AllowMultipleLines { get; set; }

		public int Rows { get; set; }

		public bool AllowMultipleValues { get; set; }

		public bool AllowNewSelectionListItems { get; set; }

		public bool SaveNewSelectionListItems { get; set; }

		public int DecimalPlaces { get; set; }

		public string Mask { get; set; }

		public bool Required { get; set; }

		public bool UseCreationDate { get; set; }

		public HashSet<string> DocumentTags { get; set; }

		public int Rank { get; set; }
	}
}
