using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;
using Dravobex.ContentCentral.WebUI.Tour;

namespace Dravobex.ContentCentral.WebUI
{
	/// <summary>
	/// The Material Design master page: tool bar, info bar, navigation and action drawers, the
	/// content container with its pager, and a container for scripts that run after the content.
	/// Pages (ViewBase) reach these parts through ((Master)Master).
	/// </summary>
	public partial class Master : MasterPage, MasterView_I
	{
		#region Controls (declared in the markup)

		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ToolBar md_toolbar;
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.InfoBar md_infobar;
		protected global::Dravobex.ContentCentral.WebUI.NavDrawer md_navdrawer;
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawer md_actiondrawer;
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentContainer md_contentcontainer;
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentPager md_contentpager;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl md_postscriptcontainer;

		#endregion

		public ToolBar ToolBar
		{
			get { return md_toolbar; }
		}

		public InfoBar InfoBar
		{
			get { return md_infobar; }
		}

		public ASPNET.Controls.MaterialDesign.Components.NavDrawer NavDrawer
		{
			get { return md_navdrawer.NavDrawerInternal; }
		}

		public ActionDrawer ActionDrawer
		{
			get { return md_actiondrawer; }
		}

		public ContentContainer ContentContainer
		{
			get { return md_contentcontainer; }
		}

		public ContentPager ContentPager
		{
			get { return md_contentpager; }
		}

		/// <summary>
		/// Scripts added here (ViewBase.AddPostScript) render after the page content.
		/// </summary>
		public HtmlGenericControl PostScriptContainer
		{
			get { return md_postscriptcontainer; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			BrowserIsMobile = PageHelper.IsMobileBrowser() ? "true" : "false";

			if (ShouldContentDirectorBeDeployed)
			{
				Base.Utility.Utility utility = new Base.Utility.Utility();
				ContentDirectorSettingsJavaScript = Deployment.GetContentDirectorDeployJavaScript(Page,
					new ContentDirectorSettings(utility.CCBaseUrl, utility.GetUserId(Page), Properties.Resources.contentdirector_CouldNotConnect));
			}
		}

		/// <summary>
		/// The options most document lists share: the info bar shows the item counts, filter and
		/// sort (opened through the page's Filter and Sort controls), select all/none and the
		/// view switch. Pages turn off what they do not support afterwards.
		/// </summary>
		public void SetCommonInfoBarOptions()
		{
			InfoBar.EnablePrimaryInfo = true;
			InfoBar.EnableFilter = true;
			InfoBar.Filter_OnClick = Core.Ajax_GetGetContentFunctionString(null, typeof(MaterialDesign.Controls.Filter).FullName);
			InfoBar.EnableSort = true;
			InfoBar.Sort_OnClick = Core.Ajax_GetGetContentFunctionString(null, typeof(MaterialDesign.Controls.Sort).FullName);
			InfoBar.EnableSelectAllNone = true;
			InfoBar.EnableChangeView = true;
		}

		/// <summary>
		/// Shows the tool bar's tour button, which restarts the page's guided tour; it stays hidden
		/// when the guided tours are turned off.
		/// </summary>
		public void ShowTourStarter()
		{
			string restartScript = TourFactory.GetTourRestart();
			ToolBar.ShowTourStarter = !string.IsNullOrEmpty(restartScript);
			ToolBar.TourStarter_ClientEvents_OnClick = restartScript;
		}

		#region MasterView_I

		/// <summary>
		/// Content Director (the desktop editing companion) is deployed for logged-in users.
		/// </summary>
		public bool ShouldContentDirectorBeDeployed
		{
			get { return new Base.Utility.Utility().GetUserId(Page) != Guid.Empty; }
		}

		/// <summary>
		/// Markup with its own script element (Deployment.GetContentDirectorDeployJavaScript).
		/// </summary>
		public string ContentDirectorSettingsJavaScript
		{
			set
			{
				if (PostScriptContainer != null && !string.IsNullOrEmpty(value))
				{
					PostScriptContainer.Controls.Add(new LiteralControl(value));
				}
			}
		}

		public string BrowserIsMobile
		{
			set { AddPostScriptContent("var md_browserIsMobile = " + value + ";"); }
		}

		/// <summary>
		/// Logs the exception and shows its message in the exception message box.
		/// </summary>
		public void LogAndShowException(Exception ex)
		{
			Base.Utility.Utility.LogException(ex);
			AddPostScriptContent(Core.Ajax_GetShowExceptionMessageBoxScriptContent(ex.Message,
				ex.InnerException != null ? ex.InnerException.Message : string.Empty));
		}

		#endregion

		private void AddPostScriptContent(string script)
		{
			if (PostScriptContainer != null && !string.IsNullOrEmpty(script))
			{
				PostScriptContainer.Controls.Add(ASPNET.Controls.MaterialDesign.Utility.HtmlHelper.GetScriptAsControl(script, null));
			}
		}
	}
}
