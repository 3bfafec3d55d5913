/*
 * Disables response caching, calls myUtil.AddOpenSearchProvider for this page, and only then runs
 * the base page's load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Capture
{
	public class Capture : CaptureBasePage
	{
		protected System.Web.UI.WebControls.Localize locNoFrames;
		
		protected override void OnLoad(EventArgs e)
		{
			// An Expires of -1 marks the response as already expired.
			Response.Expires = -1;
			myUtil.AddOpenSearchProvider(this); // CC-7201.9773
			base.OnLoad(e);
		}
	}
}
