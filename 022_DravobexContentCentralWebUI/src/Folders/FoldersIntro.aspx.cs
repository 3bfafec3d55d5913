/*
 * Applies a per-user stylesheet and fills in the catalog browser caption when the page loads. It
 * looks up the current user's theme membership and, if one exists, adds that theme's CSS link to
 * the page header, then puts either a configured override name or a local resource string into the
 * caption's format placeholder.
 */
#region

using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

#endregion

namespace Dravobex.ContentCentral.WebUI.Folders
{
    public class FoldersIntro : FoldersBasePage
    {
        protected HtmlForm form1;
        protected Localize Localize1;
        protected Localize Localize2;
        protected Localize Localize3;
        protected Localize Localize4;
        protected Localize Localize5;
        protected Localize Localize6;
        protected Localize Localize7;
        protected Localize Localize_CatalogBrowser;
        protected Localize Localize9;

        /// <summary>
        /// Stays Guid.Empty until OnLoad sets it; it is the key for the theme membership lookup.
        /// </summary>
        private Guid currentUserId = Guid.Empty;

        protected override void OnLoad(EventArgs e)
        {
            // The base page load runs before the user lookup and the header changes below.
            base.OnLoad(e);

            currentUserId = myUtil.GetUserId(this);

            var uiTheme = new BusinessObjects.UITheme();
            var uiThemeId = Guid.Empty;
            var uiThemeMember = new BusinessObjects.UIThemeMember();
            // If no theme membership row loads for this user, no stylesheet link is added to the
            // header.
            if (uiThemeMember.LoadByPrimaryKey(currentUserId))
            {
                uiThemeId = (Guid) uiThemeMember.UIThemeId;
                var link = BusinessObjects.UITheme.CreateCssLink(uiThemeId);
                Header.Controls.Add(link);
            }

            var settings = new BusinessObjects.XmlKeyedSection.FolderSettings();

            // The control's existing Text is used as a format string, so its placeholder, for
            // example {0}, gets the override name when one is set, and the "SR_CatalogBrowser"
            // resource text otherwise; an empty override counts as not set.
            if (string.IsNullOrEmpty(settings.CatalogBrowserNameOverride))
            {
                Localize_CatalogBrowser.Text = string.Format(Localize_CatalogBrowser.Text,
                    GetLocalResourceObject("SR_CatalogBrowser").ToString());
            }
            else
            {
                Localize_CatalogBrowser.Text = string.Format(Localize_CatalogBrowser.Text,
                    settings.CatalogBrowserNameOverride);
            }
        }
    }
}
