/*
 * Sends every request for the mobile default page on to the mobile home page, after the base
 * page's OnInit and OnLoad have run.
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
    public class Default : MobileSecurityBasePage
    {
        #region Controls

        protected HtmlForm Form1;

        #endregion

        #region Protected Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // adding this little extra will hopefully
            //  prevent the wrong redirect when
            //  using an anchor tag with target=_top
            _isMobile = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Response.Redirect("~/Mobile/Home.aspx");
        }

        #endregion

        /// <summary>
        /// Clears the default frameset URL instead of setting one for this page.
        /// </summary>
        protected override void SetDefaultFramesetUrl()
        {
            _defaultFrameSetUrl = "";
        }
    }
}
