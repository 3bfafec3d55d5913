// Stand-in for Infragistics' script manager: the ASP.NET ScriptManager it extends.
using System.Runtime.CompilerServices;
using System.Web.UI;

// The grid exporter reads the grid's data source the way the grid does.
[assembly: InternalsVisibleTo("Infragistics4.Web.Documents.Excel")]

namespace Infragistics.Web.UI
{
	public class WebScriptManager : ScriptManager
	{
	}

	public enum SortDirection
	{
		None,
		Ascending,
		Descending
	}
}
