/*
 * View for the View History action, which injects a client-side redirect script to the document
 * history page. The presenter supplies the document id.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Action
{
	public class ViewHistory : UserControlViewBase, ViewHistoryView_I {

		protected PlaceHolder redirectScriptPlaceHolder;


		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			base._presenter = new ViewHistoryPresenter(this, Request.QueryString);
		}

		/// <summary>
		/// The redirect is added as a script control in the placeholder, so it runs when the
		/// control is rendered. The query string carries the document id to DocumentHistory.aspx.
		/// </summary>
		public void RedirectToDocumentHistory(Guid docId) {
			string redirectUrl = KeyValueUtility.GetQueryStringForDocumentHistory(docId);
			redirectScriptPlaceHolder.Controls.Add(
				HtmlHelper.GetScriptAsControl(
					Core.Ajax_GetRedirectFunctionString("~/DocumentHistory/DocumentHistory.aspx" + redirectUrl, hideDrawerBackingAnimation: false)));
		}
	}
}
