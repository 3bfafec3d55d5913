using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Models.Responses
{
	/// <summary>
	/// Single endpoint request for ag-Grid infinite scroll at root level,
	/// with optional sort and filter models.
	/// </summary>
	public class FolderInfiniteRequest
	{
		/// <summary>
		/// Null or missing asks for the root level.
		/// </summary>
		public string FolderId { get; set; }  // null = root
		public int StartRow { get; set; }
		public int EndRow { get; set; }
		public List<AgGridSortModel> SortModel { get; set; }
		public Dictionary<string, AgGridFilterModel> FilterModel { get; set; }
		/// <summary>
		/// Defaults to true, so requests that leave this out still get field values.
		/// </summary>
		public bool IncludeFieldValues { get; set; } = true;
	}
}
