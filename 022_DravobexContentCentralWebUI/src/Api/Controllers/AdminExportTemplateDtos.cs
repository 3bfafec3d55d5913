/*
 * Request and response shapes for the admin export-template API: create, update, rename and
 * reorder requests for templates and their elements, plus detail, list-item and list responses.
 * All ids travel as strings rather than Guids, so parsing them is left to the code that consumes
 * these objects. Requests use nullable bool and int where the matching responses use plain values,
 * so a request can leave IncludeHeader or TemplateType unset.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	/// <summary>
	/// A field id, a system field key and literal text sit side by side; nothing in this class
	/// requires or forbids any combination of them.
	/// </summary>
	public class CreateExportTemplateElementRequest
	{
		public string Description { get; set; }
		public string DocTypeFieldId { get; set; }
		public string Format { get; set; }
		public string SystemFieldKey { get; set; }
		public string Text { get; set; }
	}

	/// <summary>
	/// TemplateType is an int? here; the responses return it as an int together with a
	/// TemplateTypeName.
	/// </summary>
	public class CreateExportTemplateRequest
	{
		public string CatalogId { get; set; }
		public string Description { get; set; }
		public string DocTypeFieldIdForFilenameAppend { get; set; }
		public string DocTypeId { get; set; }
		public string ExportDataPathId { get; set; }
		public string FileType { get; set; }
		public bool? IncludeHeader { get; set; }
		public string IntegrationApplicationId { get; set; }
		public string Name { get; set; }
		public string SageX3TemplateName { get; set; }
		public int? TemplateType { get; set; }
	}

	public class ExportDataPathResponse
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string Path { get; set; }
	}

	/// <summary>
	/// CanDelete comes with CanDeleteReason, which gives the client text to show when deletion is
	/// not allowed; WorkflowActionCount is sent alongside it.
	/// </summary>
	public class ExportTemplateDetailResponse
	{
		public string AppendFieldName { get; set; }
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string CatalogId { get; set; }
		public string CatalogName { get; set; }
		public string Description { get; set; }
		public string DocTypeFieldIdForFilenameAppend { get; set; }
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		public List<ExportTemplateElementResponse> Elements { get; set; }
		public string ExportDataPathId { get; set; }
		public string ExportDataPathName { get; set; }
		public string ExportDataPathPath { get; set; }
		public string FileType { get; set; }
		public string Id { get; set; }
		public bool IncludeHeader { get; set; }
		public string IntegrationApplicationId { get; set; }
		public string Name { get; set; }
		public string SageX3TemplateName { get; set; }
		public int TemplateType { get; set; }
		public string TemplateTypeName { get; set; }
		public int WorkflowActionCount { get; set; }
	}

	/// <summary>
	/// Content is returned as well as Text; Sequence is a plain int and IsTableIndicator a plain
	/// bool, so every element reports both.
	/// </summary>
	public class ExportTemplateElementResponse
	{
		public string Content { get; set; }
		public string Description { get; set; }
		public string DocTypeFieldId { get; set; }
		public string Format { get; set; }
		public string Id { get; set; }
		public bool IsTableIndicator { get; set; }
		public int Sequence { get; set; }
		public string SystemFieldKey { get; set; }
		public string Text { get; set; }
	}

	/// <summary>
	/// A lighter shape than the detail response: it carries ElementCount instead of the element
	/// list.
	/// </summary>
	public class ExportTemplateListItemResponse
	{
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string CatalogId { get; set; }
		public string CatalogName { get; set; }
		public string Description { get; set; }
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		public int ElementCount { get; set; }
		public string ExportDataPathId { get; set; }
		public string ExportDataPathName { get; set; }
		public string FileType { get; set; }
		public string Id { get; set; }
		public bool IncludeHeader { get; set; }
		public string Name { get; set; }
		public int TemplateType { get; set; }
		public string TemplateTypeName { get; set; }
		public int WorkflowActionCount { get; set; }
	}

	/// <summary>
	/// TotalCount is a separate field from Templates, so a response can report a total larger than
	/// the items it holds.
	/// </summary>
	public class ExportTemplateListResponse
	{
		public List<ExportTemplateListItemResponse> Templates { get; set; }
		public int TotalCount { get; set; }
	}

	public class RenameExportTemplateRequest
	{
		public string Name { get; set; }
	}

	public class ReorderExportElementRequest
	{
		/// <summary>
		/// Direction is a free string; this class does not fix which values are accepted.
		/// </summary>
		public string Direction { get; set; }
		public string ElementId { get; set; }
	}

	/// <summary>
	/// Same five fields as CreateExportTemplateElementRequest.
	/// </summary>
	public class UpdateExportTemplateElementRequest
	{
		public string Description { get; set; }
		public string DocTypeFieldId { get; set; }
		public string Format { get; set; }
		public string SystemFieldKey { get; set; }
		public string Text { get; set; }
	}

	/// <summary>
	/// Matches CreateExportTemplateRequest except that TemplateType is absent, so through these
	/// shapes a template's type can be set only when it is created.
	/// </summary>
	public class UpdateExportTemplateRequest
	{
		public string CatalogId { get; set; }
		public string Description { get; set; }
		public string DocTypeFieldIdForFilenameAppend { get; set; }
		public string DocTypeId { get; set; }
		public string ExportDataPathId { get; set; }
		public string FileType { get; set; }
		public bool? IncludeHeader { get; set; }
		public string IntegrationApplicationId { get; set; }
		public string Name { get; set; }
		public string SageX3TemplateName { get; set; }
	}
}
