/*
 * Home page code-behind: on each load it marks the response as already expired, calls
 * myUtil.AddOpenSearchProvider for this page, then runs HomeBasePage's load logic.
 */
namespace Dravobex.ContentCentral.WebUI.Home
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.Base;

    public partial class Home : HomeBasePage
    {
        #region OnLoad
        protected override void OnLoad(EventArgs e)
        {
            // A negative Expires value makes the response expire at once, so browsers fetch the
            // page again.
            Response.Expires = -1;

            myUtil.AddOpenSearchProvider(this);
            base.OnLoad(e);
        }
        #endregion
    }
}
