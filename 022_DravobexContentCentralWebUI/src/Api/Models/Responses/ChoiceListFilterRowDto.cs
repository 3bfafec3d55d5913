using System;

namespace Dravobex.ContentCentral.WebUI.Api.Models.Responses
{
	/// <summary>
	/// API-facing row model used by browser UI choice-list filter builders.
	/// </summary>
	public sealed class ChoiceListFilterRowDto
	{
		public Guid Id { get; set; }
		/// <summary>
		/// Holds how this row joins the previous one, as a string.
		/// </summary>
		public string Boolean { get; set; }
		public string ExternalColumn { get; set; }
		public string Operator { get; set; }
		public string Type { get; set; }
		public Guid? SourceFieldId { get; set; }
		public string StaticValue { get; set; }
		public bool IgnoreEmptyFields { get; set; }
		/// <summary>
		/// Rows with the same Group number belong together; NewGroup is null when no new group
		/// starts.
		/// </summary>
		public int Group { get; set; }
		public int? NewGroup { get; set; }
		/// <summary>
		/// Order of the row within the filter builder.
		/// </summary>
		public int ItemOrder { get; set; }
	}
}
