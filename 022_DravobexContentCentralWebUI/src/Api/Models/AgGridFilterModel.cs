/*
 * One column filter as an ag-Grid client sends it; the kind, comparison type, value and date all
 * arrive as unparsed strings.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Models
{
	public class AgGridFilterModel
	{
		public string DateFrom { get; set; }
		public string Filter { get; set; }
		public string FilterType { get; set; }
		public string Type { get; set; }
	}
}
