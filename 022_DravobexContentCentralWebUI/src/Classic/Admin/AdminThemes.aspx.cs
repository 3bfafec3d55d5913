/*
 * Lists stored UI themes in a paged grid, marks the one whose id matches the active-theme setting,
 * and sends row commands to separate detail, delete and download pages. BindData rebuilds a fresh
 * table on each call and adds the grid columns once per page instance, recording the hidden id and
 * login-link column indexes that dgThemes_ItemDataBound reads later. Uploading takes two clicks:
 * ibUploadNew shows the uploader panel, then ibUpload unpacks a zip into a per-session temp
 * folder, checks every entry path, stores the theme under a unique name and moves its files into
 * the theme folder. Whatever the upload's outcome, the temp folder is removed, the panels are
 * restored and the grid is rebound.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	#region Using Directives

	using Brettle.Web.NeatUpload;
    using Chilkat;
    using Dravobex.ContentCentral.BusinessObjects;
	using Dravobex.NetExt;
	using System;
	using System.Data;
    using System.IO;
    using System.Web;
    using System.Web.UI.WebControls;

	#endregion

	/// <summary>
	/// Page is part of admin section. Lists the UI themes, shows which
	/// one is the default and allows themes to be added, uploaded as a
	/// zip file, downloaded or deleted.
	/// </summary>
	public class AdminThemes : WebUI.Admin.AdminBasePage
    {
        #region Constants

        /// <summary>
        /// Session key for the grid's current page index, written by BindData and
        /// dgThemes_PageIndexChanged so the page survives postbacks.
        /// </summary>
        private const string	sessionThemesPageNo       = "sessionThemesPageNo";

        #endregion

        #region Fields

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Dravobex.ContentCentral.WebUI.Classic.Admin.wucAdminTop WucAdminTop1;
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
		/// Both stay -1 until BindData adds the grid columns; dgThemes_ItemDataBound skips the
		/// login link while colLoginPageIndex is still -1.
		/// </summary>
		private int colIdIndex = -1;
        private int colLoginPageIndex = -1;
        /// <summary>
        /// BindData adds the same named columns to this table on every call, so it can run only
        /// once per page instance; each handler here calls it at most once per request.
        /// </summary>
        private DataTable Themes = new DataTable();

        #endregion

        #region Methods

        #region OnInit

        override protected void OnInit(System.EventArgs e)
        {
    		// Assigned before base.OnInit so the value is already set while the base page
    		// initialises.
    		PagePermissionType = AdminPermission.PermissionType.Themes;
			base.OnInit(e);
		}

		#endregion

		#region OnLoad

		override protected void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);	
			
			// Only the first request binds here; postback handlers that change what is shown call
			// BindData themselves.
			if (!IsPostBack)
			{
                BindData();
            }
		}

		#endregion

        private void BindData()
        {
            Themes.Columns.Add("Id", typeof(string));
            Themes.Columns.Add("ThemeName", typeof(string));
            Themes.Columns.Add("Default", typeof(string));

            UIThemeCollection Themes_c = new UIThemeCollection();
            Themes_c.LoadAll();

            var ActiveThemeSettings = new XmlKeyedSection.ActiveTheme();
            foreach (var member in Themes_c)
            {
                var newrow = Themes.NewRow();
                // Stored in "N" format (32 hex digits, no hyphens); this string becomes the grid's
                // data key and the t= value of the login link.
                newrow["Id"] = member.Id.Value.ToString("N");
                newrow["ThemeName"] = member.Name;
                newrow["Default"] = "";

                // The right side uses the default hyphenated Guid format, unlike the "N" string
                // stored in the row, so ThemeId matches only in hyphenated form.
                if(ActiveThemeSettings.ThemeId == member.Id.Value.ToString())
                {
                    newrow["Default"] = GetLocalResourceObject("SR_Yes").ToString();
                }

                Themes.Rows.Add(newrow);
            }

			//	Save current page number back to session
			Session.Add(sessionThemesPageNo, dgThemes.SetPageFromSession(Session[sessionThemesPageNo], Themes.Rows.Count));

			// Columns are added only on the first bind of this instance, which also records the
			// indexes used during item binding.
			if (colIdIndex == -1)
			{
				BoundColumn dgColumn;

                //	ID
                dgColumn				= new BoundColumn();
                dgColumn.DataField		= "Id";
                dgColumn.Visible		= false;
                dgThemes.Columns.Add(dgColumn);
                colIdIndex				= dgThemes.Columns.IndexOf(dgColumn);

                //	Theme Name
				dgColumn				= new BoundColumn();
				dgColumn.DataField		= "ThemeName";
				dgColumn.HeaderText		= GetLocalResourceObject("SR_Name").ToString();
				dgColumn.SortExpression = dgColumn.DataField;
				dgColumn.ItemStyle.Font.Bold = true;
				dgThemes.Columns.Add(dgColumn);

                //	Default Theme
                dgColumn                = new BoundColumn();
                dgColumn.DataField      = "Default";
                dgColumn.HeaderText     = GetLocalResourceObject("SR_DefaultQuestion").ToString();
                dgColumn.SortExpression = dgColumn.DataField;
                dgThemes.Columns.Add(dgColumn);

                //	Login Page
                TemplateColumn tplColumn;
                tplColumn               = new TemplateColumn();
                tplColumn.HeaderText    = GetLocalResourceObject("SR_LoginPage").ToString();
                dgThemes.Columns.Add(tplColumn);
                // Left empty here; dgThemes_ItemDataBound writes each row's login link into this
                // cell.
                colLoginPageIndex       = dgThemes.Columns.IndexOf(tplColumn);

                // DataKeys then hold the "N" id strings that dgThemes_ItemCommand reads.
                dgThemes.DataKeyField	= "Id";
			}
            
			dgThemes.DataSource = Themes;
			dgThemes.DataBind(Themes.Rows.Count);
        }

        protected string GetTempFolder()
        {
            // Produces Themes\temp\<SessionID> and creates it if absent, so each session unpacks
            // into its own folder.
            string theme_directory = FilePath.GetDirectory(HttpContext.Current.Server.MapPath("~/Themes/"));
            Guid currentuserid = myUtil.GetCurrentUser(this).Id.Value;
            string tempfolder = Path.Combine(theme_directory, @"temp\" + HttpContext.Current.Session.SessionID);
            if (!Directory.Exists(tempfolder))
            {
                Directory.CreateDirectory(tempfolder);
            }

            return tempfolder;
        }

        private static bool IsInsideFolder(string folder, string entryName)
        {
            // The base path is normalised to end in exactly one separator, so a folder "…\abc"
            // rejects "…\abcd\x"; an entry such as "..\x.css" resolves outside and returns false.
            // Case is ignored.
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(folder, entryName));
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        protected void CleanUploaded(string TempFolder)
        {
            // Only top-level files are deleted; the non-recursive Directory.Delete throws if any
            // subfolder remains.
            foreach (string filename in Directory.GetFiles(TempFolder))
            {
                File.Delete(filename);
            }

            Directory.Delete(TempFolder);
        }

        protected void dgThemes_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			string			id			= "";
			UrlParams		strURL		= null;			

            // Each command reads the row's "N" id from DataKeys and redirects to its own page with
            // that id as the "id" parameter.
            switch (e.CommandName)
            {

				//	Show Details Command
				//
				case "Details":
                    id = String.Format("{0:N}", dgThemes.DataKeys[e.Item.ItemIndex]);
					strURL = new UrlParams("~/Classic/Admin/AdminThemeDetails.aspx");
					strURL["id"] = id;

					Response.Redirect(strURL.Url);
					break;

				//	Delete Command
				//
				case "Delete":
                    id = String.Format("{0:N}", dgThemes.DataKeys[e.Item.ItemIndex]);
					strURL = new UrlParams("~/Classic/Admin/AdminDeleteTheme.aspx");
					strURL["id"] = id;

					Response.Redirect(strURL.Url);
					break;

				case "Download":
                    id = String.Format("{0:N}", dgThemes.DataKeys[e.Item.ItemIndex]);
					strURL = new UrlParams("~/Classic/Admin/AdminSaveTheme.aspx");
					strURL["id"] = id;

					Response.Redirect(strURL.Url);
					break;

            }
        }

        #region dgThemes_ItemDataBound

        protected void dgThemes_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Check current item type. We manage only templated columns. 
            // Other columns are managed automatically. 
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem ||
                e.Item.ItemType == ListItemType.SelectedItem)
            {
                if (colLoginPageIndex > -1)
				{
					e.Item.Cells[colLoginPageIndex].CssClass = "";
					string protocol = Request.ServerVariables["SERVER_PORT_SECURE"];
					if (protocol == null || protocol == "0")
						protocol = "http://";
					else
						protocol = "https://";
                    string themeId = e.Item.Cells[colIdIndex].Text.Trim();
					// The text and href are the same URL: protocol, server name, resolved
					// Login.aspx path and "?t=" plus the theme's "N" id from the hidden cell; it
					// opens in a window named CCTestLogin.
					string url = String.Format("<a class=\"linkButton\" style=\"font-size:x-small\" target=\"CCTestLogin\" href=\"{0}{1}{2}?t={3}\">{0}{1}{2}?t={3}</a>", protocol, Request.ServerVariables["SERVER_NAME"], ResolveUrl("~/Login.aspx"), themeId);
					e.Item.Cells[colLoginPageIndex].Text = url;
				}
            }
        }

        #endregion

        protected void dgThemes_PageIndexChanged(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// Stored first so that SetPageFromSession inside BindData picks up the new index.
			Session.Add(sessionThemesPageNo, e.NewPageIndex);
			BindData();
		}

        protected void ibAddTheme_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            Response.Redirect("~/Classic/Admin/AdminThemeDetails.aspx");
        }

        protected void ibUploadNew_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Swaps the "upload new" control for the uploader panel; rebinding keeps the grid
            // filled on this postback.
            panelUploadNew.Visible = false;
            panelUploader.Visible = true;
            BindData();
        }

        protected void ibUpload_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // With no file chosen, nothing changes and the uploader panel stays visible.
            if (!inputFile.HasFile)
                return;

            Zip ZipComponent = new Zip();
			
			string tempfolder = GetTempFolder();

            try
            {
                bool success = ZipComponent.UnlockComponent("YOUR-CHILKAT-UNLOCK-CODE");

                string zipfilename = Path.Combine(tempfolder, "theme.zip");

                // The upload always lands as theme.zip in the session folder, replacing any
                // earlier one.
                inputFile.MoveTo(zipfilename, MoveToOptions.Overwrite);

                inputFile.Dispose();

                ZipComponent.OpenZip(zipfilename);

                // Every entry is checked before extraction, so one path that escapes the temp
                // folder aborts the upload before any file is written.
                for (int i = 0; i < ZipComponent.NumEntries; i++)
                {
                    var entry = ZipComponent.GetEntryByIndex(i);
                    if (!IsInsideFolder(tempfolder, entry.FileName))
                    {
                        throw new Exception();
                    }
                }

                ZipComponent.UnzipInto(tempfolder);
 
                var expected_theme_filename = Path.Combine(tempfolder, "theme.xml");

                // A theme.xml at the archive root is required; without it the upload stops here.
                if (!File.Exists(expected_theme_filename))
                {
                    throw new Exception();
                }

                string xml;
                using (System.IO.FileStream fs = new System.IO.FileStream(expected_theme_filename, System.IO.FileMode.Open))
                {
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        xml = sr.ReadToEnd();
                    }
                }

                var uitheme = new UITheme();
                uitheme.AddNew();
                uitheme.Xml = xml;

                // Parsing fills storedName, used as the base of the new theme's name.
                uitheme.ParseXml();

                string themename = uitheme.storedName;

                // Probes names until one is unused: if "Blue" and "Blue_2" exist, it tries "Blue",
                // "Blue_2", then "Blue_3" and stops there. A fresh object is used for each lookup.
                int x = 2;
                string newname = themename;
                while(uitheme.LoadByName(newname))
                {
                    uitheme = new UITheme();
                    newname = themename + "_" + x.ToString("N0");
                    ++x;
                }

                // A new object, so nothing from the name lookups carries into the saved record.
                uitheme = new UITheme();
                uitheme.AddNew();
                uitheme.Name = newname;
				uitheme.Xml = xml;
                // The whole archive's bytes are stored with the theme record.
                uitheme.UIThemeStorage.Contents = ZipComponent.WriteToMemory();

                uitheme.Save();

				var morefolder = uitheme.GetThemeFolder(HttpContext.Current);

				// Moves every extracted entry except theme.xml into the theme folder, checking
				// each path against both folders first; theme.xml is left for CleanUploaded.
				for (x = 0; x < ZipComponent.NumEntries; x++)
				{
					var zipentry = ZipComponent.GetEntryByIndex(x);
					if(zipentry.FileName != "theme.xml")
					{
						if (!IsInsideFolder(tempfolder, zipentry.FileName) || !IsInsideFolder(morefolder, zipentry.FileName))
						{
							throw new Exception();
						}
						File.Move(Path.Combine(tempfolder, zipentry.FileName), Path.Combine(morefolder, zipentry.FileName));
					}
				}

                ZipComponent.Dispose();
                File.Delete(zipfilename);
            }
            catch
            {
            }
            finally
            {
                // Runs on success or failure: removes the session folder, restores the panels and
                // rebinds.
                CleanUploaded(tempfolder);
                panelUploadNew.Visible = true;
                panelUploader.Visible = false;
                BindData();
            }
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
        }

        #region IDisposable

        public override void RemoveSessionParms()
        {

        }

        #endregion

        protected void Button1_Click(object sender, EventArgs e)
        {
            UIThemeCollection coll = new UIThemeCollection();
            coll.LoadAll();

            foreach(UITheme theme in coll)
            {
                FileStream fs = new FileStream("c:\\temp\\" + theme.Name + ".zip", FileMode.Create);
                fs.Write(theme.UIThemeStorage.Contents, 0, theme.UIThemeStorage.Contents.Length);
                fs.Close();
            }
        }
		#endregion
    }
}
