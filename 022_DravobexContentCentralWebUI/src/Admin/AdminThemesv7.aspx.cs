/*
 * Lists the stored themes in a paged grid and imports new themes from uploaded zip archives.
 * BindData loads every theme into an in-memory table, marks the one whose id matches the active
 * theme setting, adds the grid columns on the first bind of the page instance, and binds using a
 * page number kept in session. Grid commands redirect to detail, delete or download pages with the
 * theme id. Row binding writes a login-page link into each row. Uploading unpacks the archive into
 * a per-session temp folder, reads theme.xml, saves the theme under an unused name, moves its
 * files into the theme folder, and then always cleans up and rebinds.
 */
using System;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.NetExt;
using Brettle.Web.NeatUpload;
using Chilkat;
using EntitySpaces.Core;
using HttpContext = System.Web.HttpContext;
using Path = System.IO.Path;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminThemesv7 : AdminBasePage
    {
        /// <summary>
        /// Session key for the grid's page number. PageIndexChanged writes it and BindData reads it
        /// back, so the page survives across requests.
        /// </summary>
        private const string sessionThemesPageNo = "sessionThemesPageNo";
        protected wucAdminTop WucAdminTop1;

        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label8;

        protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgThemes;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddTheme;
        protected System.Web.UI.HtmlControls.HtmlGenericControl panelUploadNew;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibUploadNew;
        protected System.Web.UI.WebControls.Panel panelUploader;
        protected Brettle.Web.NeatUpload.InputFile inputFile;
        protected Brettle.Web.NeatUpload.ProgressBar progressBar;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibUpload;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

        /// <summary>
        /// BindData adds this table's three columns, and DataColumnCollection.Add throws on a
        /// duplicate name, so BindData can run only once per page instance.
        /// </summary>
        private System.Data.DataTable Themes = new System.Data.DataTable();
        /// <summary>
        /// -1 means the grid columns have not been added on this instance yet. BindData records the
        /// hidden Id column here, and ItemDataBound reads that cell's text.
        /// </summary>
        private int colIdIndex = -1;
        private int colLoginPageIndex = -1;

        override protected void OnInit(System.EventArgs e)
        {
            PagePermissionType = PermissionType.Themes;
            base.OnInit(e);
        }

        override protected void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
                BindData();
        }

        /// <summary>
        /// Turns every stored theme into one row of string values and binds them to the grid. It is
        /// called once per request, from the first load, a page change, or the upload handlers.
        /// </summary>
        private void BindData()
        {
            Themes.Columns.Add("Id", typeof(string));
            Themes.Columns.Add("ThemeName", typeof(string));
            Themes.Columns.Add("Default", typeof(string));

            UIThemev7Collection themes = new UIThemev7Collection();
            themes.LoadAll();
            Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ActiveThemev7 activeThemev7
                = new BusinessObjects.XmlKeyedSection.ActiveThemev7();

            foreach (UIThemev7 theme in themes)
            {
                DataRow dr = Themes.NewRow();
                // The "N" format gives 32 hex digits with no hyphens or braces, and this string
                // becomes the grid's data key.
                dr["Id"] = theme.Id.Value.ToString("N");
                dr["ThemeName"] = theme.Name;
                dr["Default"] = "";
                // Default stays empty unless this theme is the active one, in which case it holds
                // the localized yes text.
                if (activeThemev7.Themev7Id == theme.Id.Value)
                    dr["Default"] = GetLocalResourceObject("SR_Yes").ToString();

                Themes.Rows.Add(dr);
            }

            // SetPageFromSession gets the stored page and the row count, and its result is written
            // back under the same session key.
            Session.Add(sessionThemesPageNo, dgThemes.SetPageFromSession(Session[sessionThemesPageNo], Themes.Rows.Count));

            // Columns are added only while colIdIndex is still -1. The template column gets no
            // content here, because ItemDataBound fills it in.
            if (colIdIndex == -1)
            {
                BoundColumn dgColumn;
                dgColumn = new BoundColumn();
                dgColumn.DataField = "Id";
                dgColumn.Visible = false;
                dgThemes.Columns.Add(dgColumn);
                colIdIndex = dgThemes.Columns.IndexOf(dgColumn);

                dgColumn = new BoundColumn();
                dgColumn.DataField = "ThemeName";
                dgColumn.HeaderText = GetLocalResourceObject("SR_Name").ToString();
                dgColumn.SortExpression = dgColumn.DataField;
                dgColumn.ItemStyle.Font.Bold = true;
                dgThemes.Columns.Add(dgColumn);

                dgColumn = new BoundColumn();
                dgColumn.DataField = "Default";
                dgColumn.HeaderText = GetLocalResourceObject("SR_DefaultQuestion").ToString();
                dgColumn.SortExpression = dgColumn.DataField;
                dgThemes.Columns.Add(dgColumn);

                TemplateColumn tplColumn = new TemplateColumn();
                tplColumn.HeaderText = GetLocalResourceObject("SR_LoginPage").ToString();
                dgThemes.Columns.Add(tplColumn);
                colLoginPageIndex = dgThemes.Columns.IndexOf(tplColumn);

                // Makes DataKeys hold the Id string for each row, and ItemCommand reads that key.
                dgThemes.DataKeyField = "Id";
            }
            dgThemes.DataSource = Themes;
            dgThemes.DataBind(Themes.Rows.Count);
        }

        protected string GetTempFolder()
        {
            // The temp folder is Themes/temp/<SessionID>, so every upload in the same session
            // shares one folder.
            string UserThemeDir = BusinessObjects.FilePath.GetDirectory(HttpContext.Current.Server.MapPath("~/Themes/"));

            Guid userId = myUtil.GetCurrentUser(this).Id.Value;
            string TempThemeDir = System.IO.Path.Combine(UserThemeDir, "temp\\" + HttpContext.Current.Session.SessionID);
            if (!Directory.Exists(TempThemeDir))
                Directory.CreateDirectory(TempThemeDir);
            return TempThemeDir;
        }

        /// <summary>
        /// Deletes only the top-level files and then the folder itself.
        /// </summary>
        protected void CleanUploaded(string TempFolder)
        {
            foreach (string fName in Directory.GetFiles(TempFolder))
                File.Delete(fName);
            Directory.Delete(TempFolder);
        }

        /// <summary>
        /// Every known command reads the row's data key, adds it as the id query parameter and
        /// redirects. Any other command name does nothing.
        /// </summary>
        protected void dgThemes_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sthemev7Id = "";
            UrlParams Url = null;

            switch (e.CommandName)
            {
                case "Details":
                    sthemev7Id = string.Format("{0:N}", dgThemes.DataKeys[e.Item.ItemIndex]);
                    Url = new Dravobex.NetExt.UrlParams("~/Admin/AdminThemev7Details.aspx");
                    Url["id"] = sthemev7Id;
                    Response.Redirect(Url.Url);
                    break;

                case "Delete":
                    sthemev7Id = string.Format("{0:N}", dgThemes.DataKeys[e.Item.ItemIndex]);
                    Url = new Dravobex.NetExt.UrlParams("~/Admin/AdminDeleteThemev7.aspx");
                    Url["id"] = sthemev7Id;
                    Response.Redirect(Url.Url);
                    break;

                case "Download":
                    sthemev7Id = string.Format("{0:N}", dgThemes.DataKeys[e.Item.ItemIndex]);
                    Url = new Dravobex.NetExt.UrlParams("~/Admin/AdminSaveThemev7.aspx");
                    Url["id"] = sthemev7Id;
                    Response.Redirect(Url.Url);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Header, footer and pager rows are skipped. Each data row gets an anchor that opens
        /// Login.aspx with t set to the theme id, in a window named CCTestLogin.
        /// </summary>
        protected void dgThemes_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item
                || e.Item.ItemType == ListItemType.AlternatingItem
                || e.Item.ItemType == ListItemType.SelectedItem)
            {
                // Stays -1 when the columns were not added on this instance, and then no link is
                // written.
                if (colLoginPageIndex > -1)
                {
                    e.Item.Cells[colLoginPageIndex].CssClass = "";

                    string port;
                    port = Request.ServerVariables["SERVER_PORT_SECURE"];
                    if (port == null || port == "0")
                        port = "http://";
                    else
                        port = "https://";
                    // The id is read from the hidden Id cell, which holds the N-format string.
                    string id = e.Item.Cells[colIdIndex].Text.Trim();
                    string Url = string.Format("<a class=\"linkButton\" style=\"font-size:x-small\" " +
                        "target=\"CCTestLogin\" href=\"{0}{1}{2}?t={3}\">{0}{1}{2}?t={3}</a>",
                        port, Request.ServerVariables["SERVER_NAME"],
                        this.ResolveUrl("~/Login.aspx"), id);
                    e.Item.Cells[colLoginPageIndex].Text = Url;
                }
            }
        }

        protected void dgThemes_PageIndexChanged(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // The new index is stored before rebinding, because BindData takes the page from
            // session.
            Session.Add(sessionThemesPageNo, e.NewPageIndex);
            BindData();
        }

        protected void ibAddTheme_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminThemev7Details.aspx");
        }

        protected void ibUploadNew_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Swaps the button panel for the uploader. BindData is called because OnLoad binds
            // only on the first request.
            panelUploadNew.Visible = false;
            panelUploader.Visible = true;
            BindData();
        }

        protected void ibUpload_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // With no file, the method returns before the temp folder is created and the panels
            // stay as they are.
            if (!inputFile.HasFile)
                return;

            Chilkat.Zip zip = new Chilkat.Zip();


            string TempFolder = GetTempFolder();
            try
            {
                bool chilkatResult = zip.UnlockComponent("CHILKAT-UNLOCK-CODE-PLACEHOLDER");

                string zFileSpec = Path.Combine(TempFolder, "theme.zip");
                // The upload is saved as theme.zip in the temp folder, replacing any earlier copy.
                inputFile.MoveTo(zFileSpec, MoveToOptions.Overwrite);

                inputFile.Dispose();
                zip.OpenZip(zFileSpec);

                // Every entry is checked before anything is extracted. One entry that resolves
                // outside TempFolder throws, which skips extraction and goes straight to the
                // finally block.
                for (int entryIndex = 0; entryIndex < zip.NumEntries; entryIndex++)
                {
                    Chilkat.ZipEntry entry = zip.GetEntryByIndex(entryIndex);
                    if (!IsInsideFolder(TempFolder, entry.FileName))
                        throw new Exception();
                }

                zip.UnzipInto(TempFolder);
                string xmlPath = Path.Combine(TempFolder, "theme.xml");
                // theme.xml must sit at the top level of the archive.
                if (!System.IO.File.Exists(xmlPath))
                    throw new Exception();
                string xmlContents = "";
                using (FileStream fs = new FileStream(xmlPath, FileMode.Open))
                using (StreamReader sr = new StreamReader(fs))
                    xmlContents = sr.ReadToEnd();

                // This first object only parses the XML to get storedName.
                UIThemev7 uiTheme = new UIThemev7();
                uiTheme.AddNew();
                uiTheme.Xml = xmlContents;
                uiTheme.ParseXml();

                string TName = uiTheme.storedName;
                int i = 2;
                string tryName = TName;
                // Tries TName, then TName_2, TName_3 and so on until LoadByName finds no match.
                // For example, if "Blue" and "Blue_2" exist, it settles on "Blue_3". N0 uses the
                // culture's grouping, so 1000 becomes "1,000" in English cultures.
                while (uiTheme.LoadByName(tryName))
                {
                    // Each try gets a new object, because LoadByName loads into the object it is
                    // called on.
                    uiTheme = new UIThemev7();
                    tryName = TName + "_" + i.ToString("N0");
                    i++;

                }
                uiTheme = new UIThemev7();

                uiTheme.AddNew();
                uiTheme.Name = tryName;
                uiTheme.Xml = xmlContents;
                // The whole archive is stored with the theme as bytes.
                uiTheme.UIThemev7Storage.Contents = zip.WriteToMemory();

                uiTheme.Save();

                // The theme folder comes from the saved theme. Every entry except theme.xml is
                // moved into it, but only if its path resolves inside both the temp folder and the
                // theme folder.
                string ThemeDir = uiTheme.GetThemeFolder(HttpContext.Current);
                for (i = 0; i < zip.NumEntries; i++)
                {
                    Chilkat.ZipEntry zeThemeFile = zip.GetEntryByIndex(i);
                    if (zeThemeFile.FileName != "theme.xml"
                        && IsInsideFolder(TempFolder, zeThemeFile.FileName)
                        && IsInsideFolder(ThemeDir, zeThemeFile.FileName))
                        File.Move(Path.Combine(TempFolder, zeThemeFile.FileName),
                            Path.Combine(ThemeDir, zeThemeFile.FileName));
                }
                zip.Dispose();
                File.Delete(zFileSpec);
            }
            catch
            {

            }
            finally
            {
                // Runs after success or any failure: it empties the temp folder, restores the
                // panels and rebinds the grid.
                CleanUploaded(TempFolder);
                panelUploadNew.Visible = true;
                panelUploader.Visible = false;
                BindData();
            }
        }

        /// <summary>
        /// A trailing separator is added so that a sibling like C:\T2 does not match the prefix
        /// C:\T. For example, with base C:\T, "a\b.png" gives C:\T\a\b.png (true), while "..\x"
        /// gives C:\x (false). The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string fileName)
        {
            string basePath = Path.GetFullPath(baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(baseFolder, fileName));
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Clears session values, which the override below leaves as a no-op, and then returns
            // to the admin menu.
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminMainMenu.aspx");
        }

        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Writes each stored theme's archive bytes to c:\temp\&lt;theme name&gt;.zip, replacing
        /// any file of that name.
        /// </summary>
        protected void Button1_Click(object sender, System.EventArgs e)
        {
            UIThemev7Collection themes = new UIThemev7Collection();
            themes.LoadAll();

            foreach (UIThemev7 theme in themes)
            {
                FileStream themeFile = new FileStream(@"c:\temp\" + theme.Name + ".zip", FileMode.Create);
                themeFile.Write(theme.UIThemev7Storage.Contents, 0, theme.UIThemev7Storage.Contents.Length);
                themeFile.Close();
            }
        }
    }
}
