/*
 * Shows a confirmation page for deleting a UI theme named by the id query string, and refuses when
 * it is the currently active theme. On confirm, the database record is deleted first and the
 * theme's folder on disk is cleared afterwards. File-system errors are ignored, so the user is
 * still returned to the theme list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteTheme : AdminBasePage
    {
        UITheme editTheme = new UITheme();
        /// <summary>
        /// Parsed again from the query-string id after the record loads; used only for the
        /// active-theme comparison.
        /// </summary>
        Guid ThemeId = new Guid();

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.Themes;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string themeId = Request.QueryString["id"];
            // Response.Redirect(string) ends the response, so the Guid parse below runs only after
            // a successful load.
            if (themeId == null || !this.editTheme.LoadByPrimaryKey(new Guid(themeId)))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminThemes.aspx");
            }
            ThemeId = new Guid(themeId);
            this.labelThemeName.Text = this.editTheme.Name;

            // Active Theme
            BusinessObjects.XmlKeyedSection.ActiveTheme myActiveTheme = new BusinessObjects.XmlKeyedSection.ActiveTheme();
            // This is an exact string match against Guid.ToString(), which gives lowercase
            // hyphenated digits, so the stored active theme id matches only in that form.
            if (myActiveTheme.ThemeId == ThemeId.ToString())
            {
                this.labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteTheme").ToString();
                labelError.Text = GetLocalResourceObject("SR_DefaultTheme").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
        }

        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The folder path is read while the theme is still loaded, before the deletion is
            // saved.
            string path = this.editTheme.GetThemeFolder(HttpContext.Current);
            this.editTheme.MarkAsDeleted();
            this.editTheme.Save();
            // Only top-level files are removed, and Directory.Delete without the recursive flag
            // removes only an empty folder, so a subfolder makes it throw; the empty catch absorbs
            // that and any file error, and the saved record deletion stands either way.
            try
            {
                // delete theme files
                foreach (string filename in Directory.GetFiles(path))
                {
                    File.Delete(filename);
                }
                //delete folder
                Directory.Delete(path);
            }
            catch
            {
            }
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminThemes.aspx");
        }
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminThemes.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminThemes.aspx");
        }
        public override void RemoveSessionParms()
        {
            // No session parms to remove.
        }
    }
}
