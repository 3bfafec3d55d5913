/*
 * Builds the installers preferences page. Loading applies the company theme to the page, shows the
 * Content Director download link only for some editions, sets that link's localized text, and
 * registers a browser script that installs the search provider. The script registers the provider
 * if the browser supports it and otherwise shows a localized message. The Back button returns to
 * the preferences main menu.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.WebUI.Pref
{
	public class PrefInstallers : PrefBasePage
	{
		protected HtmlGenericControl body;
		protected HtmlForm Form1;
		protected wucPrefTop WucPrefTop1;
		protected Label labelHeader;
		protected Localize locInstallSearchProvider;
		protected Localize locInstallSearchProvider2;
		protected HyperLink hlDownloadContentDirector;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		/// <summary>
		/// Stays Guid.Empty until OnLoad fills it; its only use is the theme call below.
		/// </summary>
		private Guid currentUserId = Guid.Empty;
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Put user code to initialize the page here

			this.currentUserId = this.myUtil.GetUserId(this);
            
            // the following statement formats the page according to company theme
            Guid sideBarTabId = UITheme.SetSideBarProperties(System.Web.HttpContext.Current, this.body, null, currentUserId);
            // The theme call returns the side-bar tab id, which picks the stylesheet link added to
            // the page header.
            this.Header.Controls.Add(UITheme.CreateCssLink(sideBarTabId));

            // show the Content Director download link only for the editions that include it
            if(this._edition != ContentCentralEdition.DocManagement
                && this._edition != ContentCentralEdition.DocManagementEvaluation
				&& this._edition != ContentCentralEdition.DocManagementSearch)
			{
                // The link stays visible only for the three document-management editions named
                // above; every other edition hides it.
                hlDownloadContentDirector.Visible = false;  // hide hyperlink
			}

		    // Build the script that installs the search provider
            string lNavigateUrl = "\r\nfunction installSearchProvider() {{\r\n\tif (window.external && ('AddSearchProvider' in window.external)) {{\r\n\t\twindow.external.AddSearchProvider('{0}');\r\n\t}}\r\n\telse {{\r\n\t\talert('{1}');\r\n\t}}\r\n}}";
            // The template doubles its braces so string.Format writes them as literal JavaScript
            // braces. {0} becomes the provider page URL built from CCBaseUrl, and {1} becomes the
            // localized unsupported-browser text.
            lNavigateUrl = string.Format(
                lNavigateUrl,
                myUtil.CCBaseUrl + "/OpenSearchProvider.aspx",
                GetLocalResourceObject("SR_BrowserUnsupported").ToString());

            // Passing true makes ASP.NET wrap the code in script tags. The fixed key means the
            // block is registered once per page.
            this.ClientScript.RegisterClientScriptBlock(
                this.GetType(),
                "installSearchProvider",
                lNavigateUrl,
                true);

			// Set the "Download" text
			string downloadStr = GetLocalResourceObject("SR_Download").ToString() + " Content Central&trade; Content Director";
			this.hlDownloadContentDirector.Text = downloadStr;
		}


		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Classic/Pref/PrefMainMenu.aspx");		
		}

		public override void	RemoveSessionParms() {;}

	}
}
