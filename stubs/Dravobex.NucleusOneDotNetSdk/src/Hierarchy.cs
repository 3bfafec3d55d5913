// Stand-in for the cloud service SDK's Hierarchy namespace: organization, project, folder and field handles whose calls go to the service.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Dravobex.NucleusOneDotNetSdk.Common.Model;
using Dravobex.NucleusOneDotNetSdk.Model;
using Dravobex.NucleusOneDotNetSdk.Utilities;
using Newtonsoft.Json;

namespace Dravobex.NucleusOneDotNetSdk.Hierarchy
{
	public class NucleusOneAppOrganization
	{
		public NucleusOneAppOrganization(NucleusOneApp app, string id)
		{
			App = app;
			Id = id;
		}

		public NucleusOneApp App { get; private set; }

		public string Id { get; private set; }

		internal string Path => "organizations/" + Id;

		public async Task<OrganizationMemberCollection> AddMembers(OrganizationMemberCollection members)
		{
			var added = await ApiClient.Send<OrganizationMember[]>(App, "POST", Path + "/members", members.Items);
			return added == null ? null : new OrganizationMemberCollection(added, App);
		}

		public Task<OrganizationProject> CreateProject(string name, string description, bool isPrivate)
		{
			return ApiClient.Send<OrganizationProject>(App, "POST", Path + "/projects", new { name, description, isPrivate });
		}

		public async Task<QueryResult<OrganizationProjectCollection>> GetProjects(string cursor = null)
		{
			var page = await ApiClient.Send<ApiPage<OrganizationProject>>(App, "GET", Path + "/projects" + ApiClient.Cursor(cursor), null);
			return new QueryResult<OrganizationProjectCollection>(new OrganizationProjectCollection(page.Items, App), page.Cursor);
		}
	}

	public class NucleusOneAppProject
	{
		public NucleusOneAppProject(NucleusOneAppOrganization organization, string id)
		{
			Organization = organization;
			Id = id;
		}

		public NucleusOneAppOrganization Organization { get; private set; }

		public NucleusOneApp App => Organization.App;

		public string Id { get; private set; }

		internal string Path => Organization.Path + "/projects/" + Id;

		public NucleusOneAppDocumentFolder DocumentFolder(string folderId)
		{
			return new NucleusOneAppDocumentFolder(this, folderId);
		}

		public Task UploadDocument(string displayName, string fileNameWithExtension, string docType, Stream data, string folderPath,
			Dictionary<string, List<string>> documentFields, HashSet<string> tags, bool searchable, bool showBilling)
		{
			return Upload(null, folderPath, displayName, fileNameWithExtension, docType, data, documentFields, tags, searchable, showBilling);
		}

		internal Task Upload(string folderId, string folderPath, string displayName, string fileNameWithExtension, string docType, Stream data,
			Dictionary<string, List<string>> documentFields, HashSet<string> tags, bool searchable, bool showBilling)
		{
			var metadata = new { folderId, folderPath, displayName, fileName = fileNameWithExtension, contentType = docType, fields = documentFields, tags, searchable, showBilling };
			var content = new MultipartFormDataContent();
			content.Add(new StringContent(JsonConvert.SerializeObject(metadata, ApiClient.JsonSettings)), "metadata");
			var file = new StreamContent(data);
			if (!string.IsNullOrEmpty(docType))
				file.Headers.TryAddWithoutValidation("Content-Type", docType);
			content.Add(file, "file", fileNameWithExtension ?? "document");
			return ApiClient.Send<object>(App, "POST", Path + "/documents", content);
		}

		public Task<DocumentFolder> CreateDocumentFolder(string name, string parentFolderId)
		{
			return ApiClient.Send<DocumentFolder>(App, "POST", Path + "/documentFolders", new { name, parentId = parentFolderId });
		}

		public async Task<DocumentFolder[]> GetAllDocumentFolders(string parentFolderId)
		{
			return await AllPages<DocumentFolder>(Path + "/documentFolders", new Dictionary<string, string> { { "parentId", parentFolderId ?? string.Empty } });
		}

		/// <summary>Every document whose field values match all of <paramref name="fieldValuesByFieldId"/>.</summary>
		public async Task<SearchResultCollection> SearchAllDocuments(Dictionary<string, string> fieldValuesByFieldId)
		{
			var query = fieldValuesByFieldId.ToDictionary(f => "field." + f.Key, f => f.Value);
			return new SearchResultCollection(await AllPages<SearchResult>(Path + "/documents/search", query), App);
		}

		public async Task<FieldCollection> CreateFields(FieldCollection fields)
		{
			return new FieldCollection(await ApiClient.Send<Field[]>(App, "POST", Path + "/fields", fields.Items), App);
		}

		public Task<Field> UpdateField(Field field)
		{
			return ApiClient.Send<Field>(App, "PUT", Path + "/fields/" + field.Id, field);
		}

		/// <summary>Null when the service has no such field (yet).</summary>
		public async Task<Field> GetField(string fieldId)
		{
			try
			{
				return await ApiClient.Send<Field>(App, "GET", Path + "/fields/" + fieldId, (object)null);
			}
			catch (NucleusOneHttpException ex) when (ex.Status == System.Net.HttpStatusCode.NotFound)
			{
				return null;
			}
		}

		public async Task<FieldCollection> GetAllFields()
		{
			return new FieldCollection(await AllPages<Field>(Path + "/fields", new Dictionary<string, string>()), App);
		}

		public Task DeleteField(string fieldId)
		{
			return ApiClient.Send<object>(App, "DELETE", Path + "/fields/" + fieldId, (object)null);
		}

		/// <summary>The members the service added, or null when it returned none.</summary>
		public async Task<ProjectMemberCollection> AddMembers(ProjectMemberCollection members)
		{
			var added = await ApiClient.Send<ProjectMember[]>(App, "POST", Path + "/members", members.Items);
			return added == null || added.Length == 0 ? null : new ProjectMemberCollection(added, App);
		}

		public async Task<ProjectMember> GetMemberByEmailAddess(string email)
		{
			var page = await ApiClient.Send<ApiPage<ProjectMember>>(App, "GET", Path + "/members" + ApiClient.Query(new Dictionary<string, string> { { "email", email } }), null);
			return page?.Items?.FirstOrDefault();
		}

		private async Task<T[]> AllPages<T>(string path, Dictionary<string, string> query)
		{
			var all = new List<T>();
			string cursor = null;
			do
			{
				if (cursor != null)
					query["cursor"] = cursor;
				var page = await ApiClient.Send<ApiPage<T>>(App, "GET", path + (query.Count == 0 ? string.Empty : ApiClient.Query(query)), null);
				if (page?.Items != null)
					all.AddRange(page.Items);
				cursor = page?.Cursor;
			}
			while (!string.IsNullOrEmpty(cursor));
			return all.ToArray();
		}
	}

	public class NucleusOneAppDocumentFolder
	{
		public NucleusOneAppDocumentFolder(NucleusOneAppProject project, string id)
		{
			Project = project;
			Id = id;
		}

		public NucleusOneAppProject Project { get; private set; }

		public string Id { get; private set; }

		public Task UploadDocument(string displayName, string fileNameWithExtension, string docType, Stream data,
			Dictionary<string, List<string>> documentFields, HashSet<string> tags, bool searchable, bool showBilling)
		{
			return Project.Upload(Id, null, displayName, fileNameWithExtension, docType, data, documentFields, tags, searchable, showBilling);
		}
	}

	public class NucleusOneAppField
	{
		public NucleusOneAppField(NucleusOneAppProject project, string id)
		{
			Project = project;
			Id = id;
		}

		public NucleusOneAppProject Project { get; private set; }

		public string Id { get; private set; }

		public Task AddListItems(FieldListItemCollection items)
		{
			return ApiClient.Send<object>(Project.App, "POST", Project.Path + "/fields/" + Id + "/listItems", items.Items);
		}
	}
}
