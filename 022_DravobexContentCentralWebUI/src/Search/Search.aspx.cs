/*
 * Search page that turns off response caching and registers the OpenSearch provider before the
 * base search page's load runs.
 */
using System;

namespace Dravobex.ContentCentral.WebUI.Search
{


    public class Search : Dravobex.ContentCentral.WebUI.Search.SearchBasePage
    {
        protected System.Web.UI.WebControls.Localize locNoFrames;


        protected override void OnLoad(EventArgs e)
        {
            Response.Expires = -1; // No caching Ever
            myUtil.AddOpenSearchProvider(this);
            base.OnLoad(e);
        }
    }
}
