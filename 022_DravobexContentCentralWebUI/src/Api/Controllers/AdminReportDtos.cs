/*
 * Response shapes for report templates and their columns, filters and segments, plus the reduced
 * shapes SimpleColumnInfo, SimpleFilterInfo and SimpleSegmentInfo. A template detail nests lists
 * of the three item types next to separate counts. The list item response drops those lists and
 * counts along with the output column and segment header flags. Every id and type key is a string,
 * and the types hold data without checks.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	/// <summary>
	/// One match condition of a filter. MatchValue2 is a second value stored beside MatchValue, and
	/// all three properties are strings whatever the filter's DataType is.
	/// </summary>
	public class FilterMatchResponse
	{
		public string MatchType { get; set; }
		public string MatchValue { get; set; }
		public string MatchValue2 { get; set; }
	}

	public class ReportColumnResponse
	{
		/// <summary>
		/// Nullable, so a column with no stage can hold null instead of 0.
		/// </summary>
		public int? ApprovalProcessStage { get; set; }
		public bool CanDelete { get; set; }
		public bool CanReorder { get; set; }
		public string Details { get; set; }
		public string DocTypeFieldId { get; set; }
		public string DocTypeFieldName { get; set; }
		public string HeaderText { get; set; }
		public string Id { get; set; }
		/// <summary>
		/// A plain int that defaults to 0 when unset, so several columns left unset would all share
		/// order 0.
		/// </summary>
		public int ItemOrder { get; set; }
		public string ReportTypeKey { get; set; }
		public string SegmentTypeKey { get; set; }
		public string SystemFieldTypeKey { get; set; }
		public string Type { get; set; }
		public string TypeDisplayName { get; set; }
	}

	public class ReportFilterResponse
	{
		public string ApprovalProcessId { get; set; }
		public string ApprovalProcessTimeframeKey { get; set; }
		public string CatalogId { get; set; }
		public string DataType { get; set; }
		public string Details { get; set; }
		public string DocTypeFieldId { get; set; }
		public string DocTypeId { get; set; }
		public string Id { get; set; }
		/// <summary>
		/// Holds zero or more match rows and is null until assigned.
		/// </summary>
		public List<FilterMatchResponse> Matches { get; set; }
		public string PacketTemplateId { get; set; }
		public string SystemFieldKey { get; set; }
		public string Type { get; set; }
		public string TypeDisplayName { get; set; }
		public string WorkQueueArrivalKey { get; set; }
	}

	public class ReportSegmentResponse
	{
		public string Details { get; set; }
		public string DocTypeFieldId { get; set; }
		public string Id { get; set; }
		public int ItemOrder { get; set; }
		public string Type { get; set; }
		public string TypeDisplayName { get; set; }
	}

	/// <summary>
	/// ColumnCount, FilterCount and SegmentCount are set apart from Columns, Filters and Segments.
	/// Nothing in the type keeps each count equal to its list's Count.
	/// </summary>
	public class ReportTemplateDetailResponse
	{
		public bool AllowsUserDefinedOutputColumns { get; set; }
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public int ColumnCount { get; set; }
		public List<ReportColumnResponse> Columns { get; set; }
		public bool CreateSegmentHeaders { get; set; }
		public string Description { get; set; }
		public bool Enabled { get; set; }
		public string FileOutputMode { get; set; }
		public int FilterCount { get; set; }
		public List<ReportFilterResponse> Filters { get; set; }
		public bool HasLastFile { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public string OutputFilename { get; set; }
		public string OutputFileType { get; set; }
		public int SegmentCount { get; set; }
		public List<ReportSegmentResponse> Segments { get; set; }
		public string Type { get; set; }
		public string TypeDisplayName { get; set; }
	}

	public class ReportTemplateListItemResponse
	{
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string Description { get; set; }
		public bool Enabled { get; set; }
		public bool HasLastFile { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public string OutputFilename { get; set; }
		public string OutputFileType { get; set; }
		public string Type { get; set; }
		public string TypeDisplayName { get; set; }
	}

	/// <summary>
	/// Carries five of ReportColumnResponse's property names, all strings, as a lighter description
	/// of a column.
	/// </summary>
	public class SimpleColumnInfo
	{
		public string DocTypeFieldId { get; set; }
		public string DocTypeFieldName { get; set; }
		public string ReportTypeKey { get; set; }
		public string SystemFieldTypeKey { get; set; }
		public string Type { get; set; }
	}

	/// <summary>
	/// Carries five of ReportFilterResponse's property names, all strings, without the match rows
	/// or display text.
	/// </summary>
	public class SimpleFilterInfo
	{
		public string ApprovalProcessId { get; set; }
		public string CatalogId { get; set; }
		public string DocTypeId { get; set; }
		public string PacketTemplateId { get; set; }
		public string Type { get; set; }
	}

	/// <summary>
	/// Only the segment Type, which matches ReportSegmentResponse.Type.
	/// </summary>
	public class SimpleSegmentInfo
	{
		public string Type { get; set; }
	}
}
