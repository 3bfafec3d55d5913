using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;

namespace Dravobex.ASPNET.Controls.MaterialDesign.ASCX.Tests
{
    /// <summary>
    /// Runs a page through its lifecycle in an application rooted at "/" (the test's own folder),
    /// so controls render as they would on a page without a web server.
    /// </summary>
    internal static class WebHost
    {
        static WebHost()
        {
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appId", "MaterialDesignTests");
        }

        private class HostPage : Page
        {
            public Control Child;

            protected override void OnInit(EventArgs e)
            {
                base.OnInit(e);
                Controls.Add(Child);
            }
        }

        public static string Render(Control control)
        {
            StringWriter output = new StringWriter();
            HttpContext context = new HttpContext(new SimpleWorkerRequest("Default.aspx", "", output));
            HttpContext.Current = context;
            HostPage page = new HostPage { Child = control, AppRelativeVirtualPath = "~/Default.aspx" };
            page.ProcessRequest(context);
            context.Response.Flush();
            return output.ToString();
        }
    }
}
