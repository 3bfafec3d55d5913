using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminDocTypeExportQueue : System.Web.UI.Page
	{
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Set context variables for export queue page
			Context.Items["ExportQueue.FromDocTypeWorkflow"] = "1";

			// Forward the request to the export queue page
			string nextLocation = "~/Admin/Workflow/AdminExportQueue.aspx";
			if (!string.IsNullOrEmpty(Request.Url.Query))
			{
				nextLocation += Request.Url.Query;
			}
			Server.Transfer(nextLocation);
		}
	}
}
