using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Tests
{
    /// <summary>
    /// Gives the test thread a request in an application rooted at "/" (the test's own folder), so
    /// "~/" paths resolve without a web server.
    /// </summary>
    internal static class WebHost
    {
        static WebHost()
        {
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appId", "MaterialDesignTests");
        }

        public static void StartRequest()
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("Default.aspx", "", new StringWriter()));
        }
    }
}
