/*
 * Presenter for the downloads page that only prepares a script. It fills a JavaScript template
 * with the OpenSearch provider URL and an error-box script, wraps the result in a script element
 * and hands it to the view.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public class DownloadsPresenter : LocalMaterialDesignPresenter
	{
		#region Constructor
		public DownloadsPresenter(DownloadsView_I view, System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
		{
            this._localView = view;

            // Braces are doubled because the text goes through string.Format. Only {0} and {1} are
            // replaced: {0} becomes CCBaseUrl followed by /OpenSearchProvider.aspx, and {1}
            // becomes the script that shows the unsupported-browser message.
            string js = @"
function installSearchProvider() {{
	if (window.external && ('AddSearchProvider' in window.external)) {{
		window.external.AddSearchProvider('{0}');
	}}
	else {{
		{1}
	}}
}}";

            js = string.Format(js, new Utility().CCBaseUrl + "/OpenSearchProvider.aspx", Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowExceptionMessageBoxScriptContent(Properties.Resources.user_downloads_BrowserUnsupported, ""));

            _localView.InstallSearchProviderJavaScript = HtmlHelper.GetScriptElementAsString(js);
		}
		#endregion Constructor

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}

		private DownloadsView_I _localView { get; set; }
	}
}
