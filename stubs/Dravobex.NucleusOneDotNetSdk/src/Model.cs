// Stand-in for the cloud service SDK's Model namespace: the objects the calls return, and their collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Dravobex.NucleusOneDotNetSdk.Model
{
	/// <summary>A list the service returned or the caller built; kept in view state, so serializable.</summary>
	[Serializable]
	public abstract class ModelCollection<T> : IEnumerable<T>
	{
		protected ModelCollection(IEnumerable<T> items, NucleusOneApp app)
		{
			Items = (items ?? Enumerable.Empty<T>()).ToArray();
		}

		public T[] Items { get; private set; }

		public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)Items).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	internal static class ModelConvert
	{
		internal static T From<T>(object apiModel) => JObject.FromObject(apiModel).ToObject<T>();
	}

	[Serializable]
	public class OrganizationForClient
	{
		public string Id { get; set; }

		public string Name { get; set; }
	}

	[Serializable]
	public class OrganizationForClientCollection : ModelCollection<OrganizationForClient>
	{
		public OrganizationForClientCollection(IEnumerable<OrganizationForClient> items, NucleusOneApp app = null) : base(items, app) { }
	}

	[Serializable]
	public class OrganizationProject
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public DateTime CreatedOn { get; set; }
	}

	[Serializable]
	public class OrganizationProjectCollection : ModelCollection<OrganizationProject>
	{
		public OrganizationProjectCollection(IEnumerable<OrganizationProject> items, NucleusOneApp app = null) : base(items, app) { }
	}

	[Serializable]
	public class OrganizationMember : ApiModel.OrganizationMember
	{
		public static OrganizationMember FromApiModel(ApiModel.OrganizationMember apiModel, NucleusOneApp app = null) => ModelConvert.From<OrganizationMember>(apiModel);
	}

	[Serializable]
	public class OrganizationMemberCollection : ModelCollection<OrganizationMember>
	{
		public OrganizationMemberCollection(IEnumerable<OrganizationMember> items, NucleusOneApp app = null) : base(items, app) { }
	}

	[Serializable]
	public class ProjectMember : ApiModel.ProjectMember
	{
		public static ProjectMember FromApiModel(ApiModel.ProjectMember apiModel, NucleusOneApp app = null) => ModelConvert.From<ProjectMember>(apiModel);
	}

	[Serializable]
	public class ProjectMemberCollection : ModelCollection<ProjectMember>
	{
		public ProjectMemberCollection(IEnumerable<ProjectMember> items, NucleusOneApp app = null) : base(items, app) { }
	}

	[Serializable]
	public class Field : ApiModel.Field
	{
		public static Field FromApiModel(ApiModel.Field apiModel, NucleusOneApp app = null) => ModelConvert.From<Field>(apiModel);
	}

	[Serializable]
	public class FieldCollection : ModelCollection<Field>
	{
		public FieldCollection(IEnumerable<Field> items, NucleusOneApp app = null) : base(items, app) { }
	}

	/// <summary>The kinds of field; a field's Type holds the kind's name.</summary>
	public enum FieldType
	{
		Text,
		Number,
		Date
	}

	[Serializable]
	public class FieldListItem : ApiModel.FieldListItem
	{
		public static FieldListItem FromApiModel(ApiModel.FieldListItem apiModel, NucleusOneApp app = null) => ModelConvert.From<FieldListItem>(apiModel);
	}

	[Serializable]
	public class FieldListItemCollection : ModelCollection<FieldListItem>
	{
		public FieldListItemCollection(IEnumerable<FieldListItem> items, NucleusOneApp app = null) : base(items, app) { }
	}

	[Serializable]
	public class DocumentFolder
	{
		public string Id { get; set; }

		public string ParentId { get; set; }

		public string Name { get; set; }
	}

	/// <summary>A document the search found; PreviewMetadata holds its field name ("1") and value ("2") pairs.</summary>
	[Serializable]
	public class SearchResult
	{
		public string Id { get; set; }

		public Dictionary<string, string>[] PreviewMetadata { get; set; }
	}

	[Serializable]
	public class SearchResultCollection : ModelCollection<SearchResult>
	{
		public SearchResultCollection(IEnumerable<SearchResult> items, NucleusOneApp app = null) : base(items, app) { }
	}
}
