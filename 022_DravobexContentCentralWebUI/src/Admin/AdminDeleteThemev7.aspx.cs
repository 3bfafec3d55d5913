/*
 * Asks for confirmation before deleting a theme record and its folder of files. OnLoad loads the
 * theme named by the "id" query value. If the value is missing or no record matches, it clears the
 * theme session entries and returns to the theme list. If the theme is the active one, only the
 * error and the Back button stay visible. Confirm deletes the record first and then the folder.
 * Every exit path clears the same three session entries.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteThemev7 : AdminBasePage
    {
        private UIThemev7 editThemev7 = new UIThemev7();
        private Guid ThemeId;

        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label1;
        protected Label labelThemeName;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = PermissionType.Themes;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string queryId = Request.QueryString["id"];
            if (queryId == null ||
                 !editThemev7.LoadByPrimaryKey(new Guid(queryId)))
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/AdminThemesv7.aspx");
            }
            // The id is parsed a second time here, after the load has already succeeded with it.
            ThemeId = new Guid(queryId);
            labelThemeName.Text = editThemev7.Name;

            ActiveThemev7 activeThemev7 = new ActiveThemev7();

            // The theme is compared with the one held by a newly constructed ActiveThemev7. A
            // match means the theme may not be deleted.
            if (activeThemev7.Themev7Id == ThemeId)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteTheme").ToString();
                labelError.Text = GetLocalResourceObject("SR_DefaultTheme").ToString();
                panelError.Visible = true;
                // Hiding this panel removes Confirm and Cancel, so Back is the only way out.
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
        }

        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The folder path is read while the record is still loaded, before it is marked
            // deleted and saved.
            string ThemesFolder = editThemev7.GetThemeFolder(HttpContext.Current);

            editThemev7.MarkAsDeleted();
            editThemev7.Save();

            try
            {
                // Only top-level files are removed. Directory.Delete without the recursive flag
                // fails if subfolders remain. Any error here is ignored, and the deleted record
                // stays deleted.
                foreach (string filename in Directory.GetFiles(ThemesFolder))
                {
                    File.Delete(filename);
                }
                Directory.Delete(ThemesFolder);
            }
            catch { }


            RemoveSessionParms();

            Response.Redirect("~/Admin/AdminThemesv7.aspx");
        }

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminThemesv7.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminThemesv7.aspx");
        }

        /// <summary>
        /// Clears the three theme-related session entries. Every redirect on this page calls it
        /// first.
        /// </summary>
        public override void RemoveSessionParms()
        {
            Session.Remove(WebSessionKeys.WebSession_ThemeCssLink);
            Session.Remove(WebSessionKeys.WebSession_ThemeId);
            Session.Remove(WebSessionKeys.WebSession_ThemeLogoImageLocation);
        }
    }
}
