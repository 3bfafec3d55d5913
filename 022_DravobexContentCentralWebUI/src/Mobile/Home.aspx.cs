/*
 * Mobile start page whose links redirect to the mobile approval queue or the catalog browser, or
 * log the user out. OnInit renames the catalog browser link when a name override is configured,
 * the same override the catalog documents page uses for its root link.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Mobile
{
    public class Home : MobileSecurityBasePage
    {
        #region Controls

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlGenericControl divError;
        protected Label lblError;
        protected LinkButton lnkApprovalQueue;
        protected LinkButton lnkCatalogBrowser;
        protected HtmlAnchor lnkHelp;
        protected LinkButton lnkLogout;

        #endregion

        #region Protected Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            FolderSettings folderConfig = new FolderSettings();

            // if the CatalogBrowserNameOverride is set, use it for the link
            //  button on the page
            if (!string.IsNullOrEmpty(folderConfig.CatalogBrowserNameOverride))
            {
                lnkCatalogBrowser.Text = folderConfig.CatalogBrowserNameOverride;
            }
        }

        /// <summary>
        /// Each link handler redirects to a fixed app-relative page, and Response.Redirect ends the
        /// current response.
        /// </summary>
        protected void lnkApprovalQueue_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/Mobile/ApprovalQueue.aspx");
        }

        protected void lnkCatalogBrowser_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/Mobile/CatalogBrowser.aspx");
        }

        protected void lnkLogout_Click(object sender, EventArgs e)
        {
            // Logout takes the same arguments as on the catalog documents page.
            myUtil.Logout(true, true, null, true);
        }

        #endregion
    }
}
