using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Models
{
	/// <summary>
	/// Represents a request from an ag-Grid server-side data source.
	/// </summary>
	public class AgGridRequest
	{
		/// <summary>
		/// Zero-based first row of the requested block.
		/// </summary>
		public int StartRow { get; set; }
		/// <summary>
		/// Row after the last one requested, so StartRow 0 and EndRow 100 ask for 100 rows.
		/// </summary>
		public int EndRow { get; set; }
		public List<AgGridSortModel> SortModel { get; set; }
		public Dictionary<string, AgGridFilterModel> FilterModel { get; set; }
	}

	/// <summary>
	/// Represents a single sort model from ag-Grid.
	/// </summary>
	public class AgGridSortModel
	{
		public string ColId { get; set; }
		/// <summary>
		/// The sort translator treats any value other than "desc" (any case) as ascending.
		/// </summary>
		public string Sort { get; set; }  // "asc" or "desc"
	}
}
