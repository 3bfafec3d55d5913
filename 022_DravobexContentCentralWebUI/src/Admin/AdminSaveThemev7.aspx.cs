/*
 * Sends a theme to the browser as a zip file download. With no "id" in the query string, it
 * returns and normal page rendering continues. With an id, it writes the archive bytes under an
 * attachment header built from the theme name, but only if a matching theme is found. It then
 * flushes and ends the response in either case, so an unknown id produces an empty response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO.Compression;
using System.Runtime.Serialization.Json;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminSaveThemev7 : AdminBasePage
    {
        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = PermissionType.Themes;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Request.QueryString["id"] == null)
            {
                return;
            }
            Guid themeId = new Guid(Request.QueryString["id"]);
            UIThemev7 themev7 = new UIThemev7();
            if (themev7.LoadByPrimaryKey(themeId))
            {
                // The theme name is placed in the download file name, for example
                // "CCTheme_Blue.zip" for a theme named Blue.
                Response.AppendHeader("Content-Disposition", "attachment;filename=\"CCTheme_" + themev7.Name + ".zip\"");
                Response.ContentType = "application/octet-stream";
                Response.Clear();
                Response.BinaryWrite(themev7.Archive(HttpContext.Current));
            }
            // Flush and End run whether or not the theme was found, which stops normal page
            // rendering once an id is given.
            Response.Flush();
            Response.End();
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
