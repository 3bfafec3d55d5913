/*
 * Request bodies for saving a report template: the template, its filters with their match
 * conditions, its segments and its columns. Ids and type keys arrive as strings, so these classes
 * do no parsing or checking.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Models
{
	public class SaveReportTemplateRequest
	{
		/// <summary>
		/// The flags are nullable, so an omitted value can be told apart from false.
		/// </summary>
		public bool? CreateSegmentHeaders { get; set; }
		public string Description { get; set; }
		public bool? Enabled { get; set; }
		public string FileOutputMode { get; set; }
		public string Name { get; set; }
		public string OutputFilename { get; set; }
		public string Type { get; set; }
		/// <summary>
		/// Each of these lists may be null when the client leaves it out.
		/// </summary>
		public List<SaveFilterRequest> Filters { get; set; }
		public List<SaveSegmentRequest> Segments { get; set; }
		public List<SaveColumnRequest> Columns { get; set; }
	}

	public class SaveFilterRequest
	{
		public string ApprovalProcessId { get; set; }
		public string ApprovalProcessTimeframeKey { get; set; }
		public string CatalogId { get; set; }
		public string DocTypeFieldId { get; set; }
		public string DocTypeId { get; set; }
		public List<SaveFilterMatchRequest> Matches { get; set; }
		public string PacketTemplateId { get; set; }
		public string SystemFieldKey { get; set; }
		public string Type { get; set; }
		public string WorkQueueArrivalKey { get; set; }
	}

	public class SaveSegmentRequest
	{
		public string DocTypeFieldId { get; set; }
		public string Type { get; set; }
	}

	public class SaveColumnRequest
	{
		/// <summary>
		/// Nullable, so a column can carry no stage at all.
		/// </summary>
		public int? ApprovalProcessStage { get; set; }
		public string DocTypeFieldId { get; set; }
		public string DocTypeFieldName { get; set; }
		public string HeaderText { get; set; }
		public string ReportTypeKey { get; set; }
		public string SegmentTypeKey { get; set; }
		public string SystemFieldTypeKey { get; set; }
		public string Type { get; set; }
	}

	/// <summary>
	/// One match condition of a filter; MatchValue2 is a second value alongside MatchValue, and
	/// both are strings.
	/// </summary>
	public class SaveFilterMatchRequest
	{
		public string MatchType { get; set; }
		public string MatchValue { get; set; }
		public string MatchValue2 { get; set; }
	}
}
