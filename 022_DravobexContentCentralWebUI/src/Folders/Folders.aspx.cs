/*
 * Folder entry page that turns off response caching and registers an OpenSearch provider before
 * running the base page's load.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Folders
{
	public class Folders : FoldersBasePage
	{
		#region Page Events

		protected override void OnLoad(EventArgs e)
		{
			Response.Expires = -1;
			myUtil.AddOpenSearchProvider(this);

			base.OnLoad(e);
		}

		#endregion

		#region Protected Page Elements

		protected Localize locNoFrames;

		#endregion
	}
}
