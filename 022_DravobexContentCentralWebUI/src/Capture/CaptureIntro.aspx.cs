/*
 * On page load, reads the current user's id, looks up that user's theme membership by it and, only
 * when a record is found, adds that theme's stylesheet link to the page header.
 */
using System;

namespace Dravobex.ContentCentral.WebUI.Capture
{
	public class CaptureIntro : Dravobex.ContentCentral.WebUI.CaptureBasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Localize Localize1;
		protected System.Web.UI.WebControls.Localize Localize2;
		protected System.Web.UI.WebControls.Localize Localize3;
		protected System.Web.UI.WebControls.Localize Localize4b;
		protected System.Web.UI.WebControls.Localize Localize5b;
		protected System.Web.UI.WebControls.Localize Localize7;
		protected System.Web.UI.WebControls.Localize Localize6;

		/// <summary>
		/// Starts empty and is set on each load from the request's user.
		/// </summary>
		private System.Guid currentUserId = System.Guid.Empty;

		protected override void OnLoad( System.EventArgs e )
		{
			base.OnLoad( e );

			currentUserId = myUtil.GetUserId( this );

			Dravobex.ContentCentral.BusinessObjects.UITheme uiTheme = new Dravobex.ContentCentral.BusinessObjects.UITheme();
			System.Guid uiThemeId = System.Guid.Empty;
			Dravobex.ContentCentral.BusinessObjects.UIThemeMember uiThemeMember = new Dravobex.ContentCentral.BusinessObjects.UIThemeMember();
			// The user id is the lookup key; with no matching membership the header is left
			// unchanged.
			if ( uiThemeMember.LoadByPrimaryKey( currentUserId ) )
			{
				uiThemeId = (System.Guid) uiThemeMember.UIThemeId;
				// Header is the server-side head element, so the link is emitted with the rendered
				// page.
				Header.Controls.Add( Dravobex.ContentCentral.BusinessObjects.UITheme.CreateCssLink( uiThemeId ) );
			}
		}
	}
}
