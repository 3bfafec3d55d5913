/*
 * Downloads page view. On load it forces card mode, sets the title, turns off content refresh on
 * the browser back button and creates DownloadsPresenter, which writes its search-provider script
 * into this page through InstallSearchProviderJavaScript.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public class Downloads : Base.ViewBase, DownloadsView_I
	{
        protected HtmlGenericControl div_installSearchProviderJavaScript;
        protected Literal Literal1;

        #region Event Handlers
        protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			ContentContainer_ForcedContentMode = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer.ContentModeType.cards;
			Toolbar_Title = Properties.Resources.md_ToolBar_Title_Downloads;

			ContentContainer_RefreshContentOnBrowserBackButton = false;

			// No query string is passed here, unlike on the address book and work queue pages.
			_presenter = new DownloadsPresenter(this);
		}

		public override MaterialDesignPresenter Ajax_GetPresenter(System.Collections.Specialized.NameValueCollection formData)
		{
			Downloads view = new Downloads();
			view.EnableEventValidation = false;
			return new DownloadsPresenter(view, formData, isAjax: true);
		}
  
        #endregion

        #region View_I Members

        public string InstallSearchProviderJavaScript
        {
            set
            {
                // The value is a complete script element placed as raw inner HTML, so it is
                // written out without encoding.
                div_installSearchProviderJavaScript.InnerHtml = value;
            }
        }

        #endregion
    }
}
