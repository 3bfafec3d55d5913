/*
 * Lets an administrator create or edit a UI theme: colors, tiled background images, logos,
 * login-island layout and the users assigned to the theme. OnLoad decides from the "id" query
 * string whether a new theme is being built, then restores state on postbacks or fills the
 * controls on first load. Image uploads are written straight to disk, to a per-session temp folder
 * for a new theme or to the theme's own folder otherwise. ibApply_Click validates the form, saves
 * the theme and its members, moves temp images into place, writes the CSS files through
 * GenerateCSS and can make the theme the active one. Member lists travel between postbacks in view
 * state, and checkbox choices in the user picker travel in session state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Security.Cryptography;
using System.Security.Principal;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using System.Text.RegularExpressions;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.Shared;
using Infragistics.Documents.Excel;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;


using BrettleNU = Brettle.Web.NeatUpload;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminThemeDetails : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
	{
		/// <summary>
		/// Set only in OnLoad, from the query string, on every request. A page opened without "id"
		/// stays new across all of its postbacks until ibApply_Click saves the theme and redirects
		/// away.
		/// </summary>
		private bool isNew;
		/// <summary>
		/// Row type for both member grids. It is marked serializable because whole lists of it are
		/// stored in ViewState between postbacks.
		/// </summary>
		[Serializable]
		private class ThemeMember : IComparable<ThemeMember>
		{
			private Guid _Id = Guid.Empty;
			private string _DomainUserName = "";
			private string _FirstName = "";
			private string _LastName = "";
			private string _Email = "";

			public ThemeMember(Guid Id, string domainUserName, string firstName, string lastName, string email)
			{
				this.Id = Id;
				_DomainUserName = domainUserName;
				FirstName = firstName;
				LastName = lastName;
				Email = email;
			}

			public Guid Id { get { return _Id; } set { _Id = value; } }
			public string DomainUserName { get { return _DomainUserName; } set { _DomainUserName = value; } }
			public string FirstName { get { return _FirstName; } set { _FirstName = value; } }
			public string LastName { get { return _LastName; } set { _LastName = value; } }
			public string Email { get { return _Email; } set { _Email = value; } }

			/// <summary>
			/// The sort key is the user name followed by its lowercase form. For example, "Bob"
			/// gives "Bobbob". The two keys are then compared with the culture-aware string
			/// CompareTo.
			/// </summary>
			public int CompareTo(ThemeMember other)
			{
				string us = DomainUserName.ToString() + DomainUserName.ToLower();
				string them = other.DomainUserName.ToString() + other.DomainUserName.ToLower();
				return us.CompareTo(them);
			}
		}

		/// <summary>
		/// Orders members by DomainUserName with the culture-aware string comparison. Every list
		/// sort on this page passes an instance of this class.
		/// </summary>
		private class ThemeMemberByDomainUserNameComparer : IComparer<ThemeMember>
		{
			public int Compare(ThemeMember x, ThemeMember y)
			{
				return x.DomainUserName.CompareTo(y.DomainUserName);
			}
		}
		/// <summary>
		/// The theme being edited. OnLoad either calls AddNew on it or loads it by the id in the
		/// query string, and ibApply_Click saves it.
		/// </summary>
		private UITheme editTheme = new UITheme();
		/// <summary>
		/// Users assigned to the theme. It is built from the database on first load and read back
		/// from ViewState on postbacks.
		/// </summary>
		private List<ThemeMember> ThemeMembers = new List<ThemeMember>();
		/// <summary>
		/// Users offered in the add-user grid, so it holds no one already in ThemeMembers.
		/// </summary>
		private List<ThemeMember> ThemeMembersAvailable = new List<ThemeMember>();
		/// <summary>
		/// Maps a user id to the state of its "checkAddUser" checkbox across pages of gvUsers. It
		/// is kept in Session because the grid rebinds each page.
		/// </summary>
		private Dictionary<Guid, bool> UserState = new Dictionary<Guid, bool>();
		/// <summary>
		/// Preset name mapped to color value, read from colors.csv on every request.
		/// </summary>
		private Dictionary<string, string> colorPresets = new Dictionary<string, string>();

		/// <summary>
		/// Keys for the session and view state slots that hold the three collections above between
		/// postbacks.
		/// </summary>
		private const string Session_UserState = "Session_UserState";
		private const string VS_ThemeMembers = "VS_ThemeMembers";
		private const string VS_ThemeMembersAvailable = "VS_ThemeMembersAvailable";

		protected override void OnInit(EventArgs e)
		{
			// Set before base.OnInit so that the base admin page sees which permission this page
			// needs.
			PagePermissionType = AdminPermission.PermissionType.Themes;
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		
			// With no "id" the page builds a new theme. With an id that cannot be parsed as a
			// Guid, the Guid constructor throws. With a well-formed id that finds no theme, the
			// page redirects to the admin main menu.
			if (Request.QueryString["id"] == null)
			{
				editTheme.AddNew();
				isNew = true;
			}
			else if (!editTheme.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
			{
				RemoveSessionParms();
				Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
			}

			#region load color presets
			// The preset file is read on every request, postbacks included, because colorPresets
			// is not kept between requests.
			string csvpath = System.Web.HttpContext.Current.Server.MapPath("~/Classic/Admin/colors.csv");

			using (System.IO.StreamReader sr = new System.IO.StreamReader(csvpath))
			{
				string line;

				while ((line = sr.ReadLine()) != null)
				{
					// Each line must hold at least a name and a value separated by a comma, so
					// "Black,#000000" adds the key "Black" with the value "#000000". A line
					// without a comma throws on index 1. Dictionary.Add throws if a name is
					// repeated, so every preset name must be unique.
					colorPresets.Add(line.Split(',')[0], line.Split(',')[1]);
				}

				sr.Close();
			}
			#endregion load color presets

			// Hidden on each request so that an error shown by ibApply_Click appears only on the
			// postback that caused it.
			panelError.Visible = false;

			if (IsPostBack)
			{
				// The saved copies replace the empty collections created by the field
				// initializers. If a slot is missing, the empty collection stays.
				if (Session[Session_UserState] != null)
				{
					UserState = (Dictionary<Guid, bool>)Session[Session_UserState];
				}
				if (ViewState[VS_ThemeMembers] != null)
				{
					ThemeMembers = ViewState[VS_ThemeMembers] as List<ThemeMember>;
				}
				if (ViewState[VS_ThemeMembersAvailable] != null)
				{
					ThemeMembersAvailable = ViewState[VS_ThemeMembersAvailable] as List<ThemeMember>;
				}
			}
			else
			{
				// On first load, any state left from an earlier visit in the same session is
				// dropped before the lists are rebuilt.
				Session.Remove(Session_UserState);
				ViewState.Remove(VS_ThemeMembers);
				ViewState.Remove(VS_ThemeMembersAvailable);

				#region populate controls
				// Each enum value becomes one item, with localized text and the enum name as
				// value. Item i pairs with view i of themeComponents, which is set further down
				// from SelectedIndex.
				foreach (UITheme.Component component in Enum.GetValues(typeof(UITheme.Component)))
				{
					listThemeComponents.Items.Add(new ListItem(component.ToLocalizedString<UITheme.Component>(), component.ToString()));
				}
				listThemeComponents.SelectedIndex = 0;
				listThemeComponents.Attributes.Add("style", "font-family:Arial,Helvetica;font-size:16px;font-weight:bold");

				// The same ListItem instance is added to all eleven preset lists, so the
				// attributes set on it later apply in every list.
				foreach (KeyValuePair<string, string> entry in colorPresets)
				{
					ListItem item = new ListItem(entry.Key, entry.Value);
					listLoginPageBodyColorPresets.Items.Add(item);
					listLoginPageIslandColorPresets.Items.Add(item);
					listMainMenuColorPresets.Items.Add(item);
					listSideBarColorPresets.Items.Add(item);
					listResultsRowColorPresets.Items.Add(item);
					listResultsAlternateRowColorPresets.Items.Add(item);
					listResultsSelectedRowColorPresets.Items.Add(item);
					listGeneralFontColorPresets.Items.Add(item);
					listGeneralFontHighlightColorPresets.Items.Add(item);
					listGeneralMenuFontColorPresets.Items.Add(item);
					listGeneralMenuBackgroundColorPresets.Items.Add(item);
				}

				// Separate ListItem instances are made for each list here, one per tile method.
				foreach (UITheme.TileMethod method in Enum.GetValues(typeof(UITheme.TileMethod)))
				{
					listLoginPageBodyTileMethod.Items.Add(new ListItem(method.ToLocalizedString<UITheme.TileMethod>(), method.ToString()));
					listLoginPageIslandTileMethod.Items.Add(new ListItem(method.ToLocalizedString<UITheme.TileMethod>(), method.ToString()));
					listMainMenuTileMethod.Items.Add(new ListItem(method.ToLocalizedString<UITheme.TileMethod>(), method.ToString()));
					listSideBarTileMethod.Items.Add(new ListItem(method.ToLocalizedString<UITheme.TileMethod>(), method.ToString()));
				}

				if (!isNew)
				{
					#region Load Existing Values
					LoadThemeMembers();

					// The checkbox is pre-checked when the stored active theme id equals this
					// theme's id in its default Guid string form.
					XmlKeyedSection.ActiveTheme at = new XmlKeyedSection.ActiveTheme();
					if (at.ThemeId == editTheme.Id.Value.ToString())
					{
						checkMakeActive.Checked = true;
					}

					textThemeName.Text = editTheme.Name;

					// Copies every stored setting into the controls. SaveValues does the reverse
					// mapping.
					LoadSavedValues();

					// Each label tells the user that a file for that slot already exists in the
					// theme folder. File names are matched by ImageExists on the exact name
					// without extension.
					if (ImageExists("LoginPageBody"))
					{
						labelLoginPageBodyImageOnFile.Visible = true;
					}
					if (ImageExists("LoginPageIsland"))
					{
						labelLoginPageIslandImageOnFile.Visible = true;
					}
					if (ImageExists("MainMenuLogo"))
					{
						labelMainMenuLogoImageOnFile.Visible = true;
					}
					if (ImageExists("MainMenu"))
					{
						labelMainMenuImageOnFile.Visible = true;
					}
					if (ImageExists("SideBarLogo"))
					{
						labelSideBarLogoImageOnFile.Visible = true;
					}
					if (ImageExists("SideBar"))
					{
						labelSideBarImageOnFile.Visible = true;
					}
					#endregion
				}
				else
				{
					// A new theme has no saved values yet, so only the results and general color
					// boxes are seeded from the defaults of the new UITheme. AllColorsValid always
					// checks these seven boxes.
					textResultsRowColor.Text = editTheme.Results.RowColor;
					textResultsAlternateRowColor.Text = editTheme.Results.AlternateRowColor;
					textResultsSelectedRowColor.Text = editTheme.Results.SelectedRowColor;

					textGeneralFontColor.Text = editTheme.General.FontColor;
					textGeneralFontHighlightColor.Text = editTheme.General.FontHighlightColor;
					textGeneralMenuFontColor.Text = editTheme.General.MenuFontColor;
					textGeneralMenuBackgroundColor.Text = editTheme.General.MenuBackgroundColor;					
				}

				// This must run after LoadThemeMembers, because it skips users already present in
				// ThemeMembers.
				CreateThemeMembersAvailable();

				// A new theme shows the file inputs at once. An existing theme first shows the
				// "upload new" panel, and its Click handler swaps the panels.
				if (isNew)
				{
					panelLoginPageBodyUploadNew.Visible = false;
					panelLoginPageBodyUploader.Visible = true;
					panelLoginPageIslandUploadNew.Visible = false;
					panelLoginPageIslandUploader.Visible = true;
					panelMainMenuLogoUploadNew.Visible = false;
					panelMainMenuLogoUploader.Visible = true;
					panelMainMenuUploadNew.Visible = false;
					panelMainMenuUploader.Visible = true;
					panelSideBarLogoUploadNew.Visible = false;
					panelSideBarLogoUploader.Visible = true;
					panelSideBarUploadNew.Visible = false;
					panelSideBarUploader.Visible = true;
				}
				else
				{
					panelLoginPageBodyUploadNew.Visible = true;
					panelLoginPageBodyUploader.Visible = false;
					inputFileLoginPageBody.Enabled = false;

					panelLoginPageIslandUploadNew.Visible = true;
					panelLoginPageIslandUploader.Visible = false;
					inputFileLoginPageIsland.Enabled = false;

					panelMainMenuLogoUploadNew.Visible = true;
					panelMainMenuLogoUploader.Visible = false;
					inputFileMainMenuLogo.Enabled = false;

					panelMainMenuUploadNew.Visible = true;
					panelMainMenuUploader.Visible = false;
					inputFileMainMenu.Enabled = false;

					panelSideBarLogoUploadNew.Visible = true;
					panelSideBarLogoUploader.Visible = false;
					inputFileSideBarLogo.Enabled = false;

					panelSideBarUploadNew.Visible = true;
					panelSideBarUploader.Visible = false;
					inputFileSideBar.Enabled = false;
				}
				#endregion populate controls
			}

			#region set presets background colors
			// ListItem attributes are not kept in view state, so the swatch styles are reapplied
			// on every request.
			SetColorPresetsBackground(listLoginPageBodyColorPresets);
			SetColorPresetsBackground(listLoginPageIslandColorPresets);
			SetColorPresetsBackground(listMainMenuColorPresets);
			SetColorPresetsBackground(listSideBarColorPresets);
			SetColorPresetsBackground(listResultsRowColorPresets);
			SetColorPresetsBackground(listResultsAlternateRowColorPresets);
			SetColorPresetsBackground(listResultsSelectedRowColorPresets);
			SetColorPresetsBackground(listGeneralFontColorPresets);
			SetColorPresetsBackground(listGeneralFontHighlightColorPresets);
			SetColorPresetsBackground(listGeneralMenuFontColorPresets);
			SetColorPresetsBackground(listGeneralMenuBackgroundColorPresets);
			#endregion

			#region enable/disable controls
			// These run on every request so that the enabled state of each section follows the
			// current checkbox values after any postback.
			panelLoginPageBodyColor.Enabled = checkLoginPageBodyColor.Checked;
			panelLoginPageBodyUploadNew.Enabled = checkLoginPageBodyImage.Checked;
			panelLoginPageBodyUploader.Enabled = checkLoginPageBodyImage.Checked;
			divLoginPageBodyImageOptions.Disabled = !checkLoginPageBodyImage.Checked;
			inputFileLoginPageBody.Enabled = checkLoginPageBodyImage.Checked;

			panelLoginPageIslandColor.Enabled = checkLoginPageIslandColor.Checked;
			panelLoginPageIslandUploadNew.Enabled = checkLoginPageIslandImage.Checked;
			panelLoginPageIslandUploader.Enabled = checkLoginPageIslandImage.Checked;
			divLoginPageIslandImageOptions.Disabled = !checkLoginPageIslandImage.Checked;
			inputFileLoginPageIsland.Enabled = checkLoginPageIslandImage.Checked;

			panelMainMenuColor.Enabled = checkMainMenuColor.Checked;
			panelMainMenuLogoUploadNew.Enabled = checkMainMenuLogoImage.Checked;
			panelMainMenuLogoUploader.Enabled = checkMainMenuLogoImage.Checked;
			inputFileMainMenuLogo.Enabled = checkMainMenuLogoImage.Checked;
			panelMainMenuUploadNew.Enabled = checkMainMenuImage.Checked;
			panelMainMenuUploader.Enabled = checkMainMenuImage.Checked;
			divMainMenuImageOptions.Disabled = !checkMainMenuImage.Checked;
			inputFileMainMenu.Enabled = checkMainMenuImage.Checked;

			panelSideBarColor.Enabled = checkSideBarColor.Checked;
			panelSideBarLogoUploadNew.Enabled = checkSideBarLogoImage.Checked;
			panelSideBarLogoUploader.Enabled = checkSideBarLogoImage.Checked;
			inputFileSideBarLogo.Enabled = checkSideBarLogoImage.Checked;
			panelSideBarUploadNew.Enabled = checkSideBarImage.Checked;
			panelSideBarUploader.Enabled = checkSideBarImage.Checked;
			divSideBarImageOptions.Disabled = !checkSideBarImage.Checked;
			inputFileSideBar.Enabled = checkSideBarImage.Checked;
			#endregion enable/disable controls

			#region update control views and help link
			// This keeps the visible view and the help page in step with the dropdown. For
			// example, the value "SideBar" points the help link at "..._sidebar.html".
			themeComponents.ActiveViewIndex = listThemeComponents.SelectedIndex;
			string helpLink = "window.ccTop.helpLocation = 'Admin/c_websiteadmin_config_themes_" + listThemeComponents.SelectedValue.ToLower() + ".html';";
			Page.ClientScript.RegisterStartupScript(GetType(), "setHelp", helpLink, true);
			#endregion update control views and help link
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// The members grid is bound only when its view is the one shown, and late enough to
			// include any changes made by the event handlers.
			if (themeComponents.GetActiveView().ID == "viewMembership")
			{
				BindMembersGrid();
			}
		}
		/// <summary>
		/// Sets the background color of the items in a color preset list.
		/// </summary>
		protected void SetColorPresetsBackground(DropDownList list)
		{
			// Items with an empty value get no style. Black presets also get white text so that
			// their names stay readable.
			foreach (ListItem item in list.Items)
			{
				if (!String.IsNullOrEmpty(item.Value))
				{
					string style = "background-color:" + item.Value;
					if (item.Value == "#000000")
					{
						style = style + ";color:white";
					}
					item.Attributes.Add("style", style);
				}
			}
		}

		/// <summary>
		/// Creates a temp folder for the user in the Themes folder.
		/// </summary>
		protected string GetTempFolder()
		{
			// The folder is named after the ASP.NET session id, so each browser session keeps its
			// uploads for an unsaved theme apart from others. It is created on first use.
			string themesFolderPath = FilePath.GetDirectory(System.Web.HttpContext.Current.Server.MapPath("~/Themes/"));
			Guid currentUserID = myUtil.GetCurrentUser(this).Id.Value;
			string tempFolderPath = System.IO.Path.Combine(themesFolderPath, "temp\\" + HttpContext.Current.Session.SessionID);
			if (!System.IO.Directory.Exists(tempFolderPath))
			{
				System.IO.Directory.CreateDirectory(tempFolderPath);
			}

			return tempFolderPath;
		}

		/// <summary>
		/// Removes all files from a folder starting with the provided string
		/// </summary>
		protected void RemoveExistingFiles(string folder, string filePrefix)
		{
			// Despite its summary, this compares the whole file name without extension. With the
			// prefix "MainMenu", "MainMenu.png" is deleted but "MainMenuLogo.png" is kept. Files
			// that cannot be deleted are silently left in place.
			string[] existingFiles = System.IO.Directory.GetFiles(folder);
			foreach (string filePath in existingFiles)
			{
				string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
				if (fileName == filePrefix)
				{
					try
					{
						System.IO.File.Delete(filePath);
					}
					catch
					{ }
				}
			}
		}

		/// <summary>
		/// Returns true if the extension of the file name is one handled by an installed image decoder.
		/// </summary>
		private static bool IsImageExtension(string fileName)
		{
			// A file with no extension is rejected at once.
			string extension = System.IO.Path.GetExtension(fileName);
			if (String.IsNullOrEmpty(extension))
			{
				return false;
			}
			// Decoder patterns look like "*.JPG;*.JPEG;*.JPE;*.JFIF". So "logo.jpeg" becomes
			// "*.jpeg" and matches the third pattern, because the comparison ignores case.
			string pattern = "*" + extension;
			foreach (System.Drawing.Imaging.ImageCodecInfo codec in System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders())
			{
				foreach (string codecPattern in codec.FilenameExtension.Split(';'))
				{
					if (String.Equals(codecPattern.Trim(), pattern, StringComparison.OrdinalIgnoreCase))
					{
						return true;
					}
				}
			}
			return false;
		}

		#region image upload events

		/// <summary>
		/// Each upload handler follows the same steps: check the file, clear the old file for its
		/// slot, store the new one as "&lt;slot&gt;.&lt;uploaded extension&gt;", then show the "on
		/// file" state. Any exception leaves the panels as they were, with no message.
		/// </summary>
		protected void btnLoginPageBodyUpload_Click(object sender, ButtonEventArgs e)
		{
			// A click without a file, or with an extension no installed decoder handles, does
			// nothing.
			if (!inputFileLoginPageBody.HasFile || !IsImageExtension(inputFileLoginPageBody.FileName))
			{
				return;
			}

			try
			{
				// isNew comes from the query string, so a new theme's images collect in the
				// session temp folder until ibApply_Click moves them.
				string folder = isNew ? GetTempFolder() : editTheme.GetThemeFolder(HttpContext.Current);
				// The old file is removed first because it may have a different extension.
				// Otherwise "LoginPageBody.gif" would remain next to a new "LoginPageBody.png".
				RemoveExistingFiles(folder, UITheme.Component.LoginPageBody.ToString());

				// The ".img" placeholder is replaced by the uploaded extension. For example,
				// "photo.JPG" is stored as "LoginPageBody.JPG".
				string newName = System.IO.Path.Combine(folder, UITheme.Component.LoginPageBody.ToString() + ".img");
				newName = System.IO.Path.ChangeExtension(newName, System.IO.Path.GetExtension(inputFileLoginPageBody.FileName));

				// MoveTo with Overwrite replaces a file with the same name, which covers a
				// re-upload with the same extension.
				inputFileLoginPageBody.MoveTo(newName, BrettleNU.MoveToOptions.Overwrite);

				labelLoginPageBodyImageOnFile.Visible = true;
				panelLoginPageBodyUploadNew.Visible = true;
				panelLoginPageBodyUploader.Visible = false;
			}
			catch
			{ }
		}

		/// <summary>
		/// Same steps as the login-body upload, for the "LoginPageIsland" slot.
		/// </summary>
		protected void btnLoginPageIslandUpload_Click(object sender, ButtonEventArgs e)
		{
			if (!inputFileLoginPageIsland.HasFile || !IsImageExtension(inputFileLoginPageIsland.FileName))
			{
				return;
			}

			try
			{
				string folder = isNew ? GetTempFolder() : editTheme.GetThemeFolder(HttpContext.Current);
				RemoveExistingFiles(folder, UITheme.Component.LoginPageIsland.ToString());

				string newName = System.IO.Path.Combine(folder, UITheme.Component.LoginPageIsland.ToString() + ".img");
				newName = System.IO.Path.ChangeExtension(newName, System.IO.Path.GetExtension(inputFileLoginPageIsland.FileName));

				inputFileLoginPageIsland.MoveTo(newName, BrettleNU.MoveToOptions.Overwrite);

				labelLoginPageIslandImageOnFile.Visible = true;
				panelLoginPageIslandUploadNew.Visible = true;
				panelLoginPageIslandUploader.Visible = false;
			}
			catch
			{ }
		}

		/// <summary>
		/// The logo slot is named "MainMenuLogo", apart from the "MainMenu" background slot.
		/// Because matching uses whole names, each slot's files stay separate.
		/// </summary>
		protected void btnMainMenuLogoUpload_Click(object sender, ButtonEventArgs e)
		{
			if (!inputFileMainMenuLogo.HasFile || !IsImageExtension(inputFileMainMenuLogo.FileName))
			{
				return;
			}

			try
			{
				string folder = isNew ? GetTempFolder() : editTheme.GetThemeFolder(HttpContext.Current);
				RemoveExistingFiles(folder, UITheme.Component.MainMenu.ToString() + "Logo");

				string newName = System.IO.Path.Combine(folder, UITheme.Component.MainMenu.ToString() + "Logo.img");
				newName = System.IO.Path.ChangeExtension(newName, System.IO.Path.GetExtension(inputFileMainMenuLogo.FileName));

				inputFileMainMenuLogo.MoveTo(newName, BrettleNU.MoveToOptions.Overwrite);

				labelMainMenuLogoImageOnFile.Visible = true;
				panelMainMenuLogoUploadNew.Visible = true;
				panelMainMenuLogoUploader.Visible = false;
			}
			catch
			{ }
		}

		/// <summary>
		/// Same steps as the other uploads, for the "MainMenu" background slot.
		/// </summary>
		protected void btnMainMenuUpload_Click(object sender, ButtonEventArgs e)
		{
			if (!inputFileMainMenu.HasFile || !IsImageExtension(inputFileMainMenu.FileName))
			{
				return;
			}

			try
			{
				string folder = isNew ? GetTempFolder() : editTheme.GetThemeFolder(HttpContext.Current);
				RemoveExistingFiles(folder, UITheme.Component.MainMenu.ToString());

				string newName = System.IO.Path.Combine(folder, UITheme.Component.MainMenu.ToString() + ".img");
				newName = System.IO.Path.ChangeExtension(newName, System.IO.Path.GetExtension(inputFileMainMenu.FileName));

				inputFileMainMenu.MoveTo(newName, BrettleNU.MoveToOptions.Overwrite);

				labelMainMenuImageOnFile.Visible = true;
				panelMainMenuUploadNew.Visible = true;
				panelMainMenuUploader.Visible = false;
			}
			catch
			{ }
		}

		/// <summary>
		/// Same steps as the other uploads, for the "SideBarLogo" slot.
		/// </summary>
		protected void btnSideBarLogoUpload_Click(object sender, ButtonEventArgs e)
		{
			if (!inputFileSideBarLogo.HasFile || !IsImageExtension(inputFileSideBarLogo.FileName))
			{
				return;
			}

			try
			{
				string folder = isNew ? GetTempFolder() : editTheme.GetThemeFolder(HttpContext.Current);
				RemoveExistingFiles(folder, UITheme.Component.SideBar.ToString() + "Logo");

				string newName = System.IO.Path.Combine(folder, UITheme.Component.SideBar.ToString() + "Logo.img");
				newName = System.IO.Path.ChangeExtension(newName, System.IO.Path.GetExtension(inputFileSideBarLogo.FileName));

				inputFileSideBarLogo.MoveTo(newName, BrettleNU.MoveToOptions.Overwrite);

				labelSideBarLogoImageOnFile.Visible = true;
				panelSideBarLogoUploadNew.Visible = true;
				panelSideBarLogoUploader.Visible = false;
			}
			catch
			{ }
		}

		/// <summary>
		/// Same steps as the other uploads, for the "SideBar" background slot. GenerateCSS looks up
		/// this file by name for the help page background.
		/// </summary>
		protected void btnSideBarUpload_Click(object sender, ButtonEventArgs e)
		{
			if (!inputFileSideBar.HasFile || !IsImageExtension(inputFileSideBar.FileName))
			{
				return;
			}

			try
			{
				string folder = isNew ? GetTempFolder() : editTheme.GetThemeFolder(HttpContext.Current);
				RemoveExistingFiles(folder, UITheme.Component.SideBar.ToString());

				string newName = System.IO.Path.Combine(folder, UITheme.Component.SideBar.ToString() + ".img");
				newName = System.IO.Path.ChangeExtension(newName, System.IO.Path.GetExtension(inputFileSideBar.FileName));

				inputFileSideBar.MoveTo(newName, BrettleNU.MoveToOptions.Overwrite);

				labelSideBarImageOnFile.Visible = true;
				panelSideBarUploadNew.Visible = true;
				panelSideBarUploader.Visible = false;
			}
			catch
			{ }
		}

		/// <summary>
		/// Each "upload new" handler only swaps the panels, so that the file input is shown for the
		/// next postback.
		/// </summary>
		protected void btnLoginPageBodyUploadNew_Click(object sender, ButtonEventArgs e)
		{
			panelLoginPageBodyUploadNew.Visible = false;
			panelLoginPageBodyUploader.Visible = true;
		}

		protected void btnLoginPageIslandUploadNew_Click(object sender, ButtonEventArgs e)
		{
			panelLoginPageIslandUploadNew.Visible = false;
			panelLoginPageIslandUploader.Visible = true;
		}

		protected void btnMainMenuUploadNew_Click(object sender, ButtonEventArgs e)
		{
			panelMainMenuUploadNew.Visible = false;
			panelMainMenuUploader.Visible = true;
		}

		protected void btnMainMenuLogoUploadNew_Click(object sender, ButtonEventArgs e)
		{
			panelMainMenuLogoUploadNew.Visible = false;
			panelMainMenuLogoUploader.Visible = true;
		}

		protected void btnSideBarUploadNew_Click(object sender, ButtonEventArgs e)
		{
			panelSideBarUploadNew.Visible = false;
			panelSideBarUploader.Visible = true;
		}

		protected void btnSideBarLogoUploadNew_Click(object sender, ButtonEventArgs e)
		{
			panelSideBarLogoUploadNew.Visible = false;
			panelSideBarLogoUploader.Visible = true;
		}

		#endregion

		#region Save/Load Theme Values
		/// <summary>
		/// Copies every stored setting into the controls. Assigning SelectedValue throws if the
		/// stored value is missing from the list, so the stored tile method and alignment must
		/// match the list item values.
		/// </summary>
		protected void LoadSavedValues()
		{
			checkLoginPageBodyColor.Checked = editTheme.LoginPageBody.BackgroundColor.Enabled;
			textLoginPageBodyColor.Text = editTheme.LoginPageBody.BackgroundColor.Value;

			checkLoginPageBodyImage.Checked = editTheme.LoginPageBody.BackgroundImage.Enabled;
			listLoginPageBodyTileMethod.SelectedValue = editTheme.LoginPageBody.BackgroundImage.TileMethod.Value;

			checkLoginPageIslandColor.Checked = editTheme.LoginPageIsland.BackgroundColor.Enabled;
			textLoginPageIslandColor.Text = editTheme.LoginPageIsland.BackgroundColor.Value;

			checkLoginPageIslandImage.Checked = editTheme.LoginPageIsland.BackgroundImage.Enabled;
			listLoginPageIslandTileMethod.SelectedValue = editTheme.LoginPageIsland.BackgroundImage.TileMethod.Value;

			listLoginPageIslandAlignment.SelectedValue = editTheme.LoginPageIsland.Alignment;
			textLoginPageIslandWidth.ValueInt = editTheme.LoginPageIsland.Width;
			textLoginPageIslandHeight.ValueInt = editTheme.LoginPageIsland.Height;
			textLoginPageIslandTopMargin.ValueInt = editTheme.LoginPageIsland.TopMargin;
			textLoginPageIslandInputPositionLeft.ValueInt = editTheme.LoginPageIsland.InputsPositionLeft;
			textLoginPageIslandInputPositionTop.ValueInt = editTheme.LoginPageIsland.InputsPositionTop;

			checkMainMenuColor.Checked = editTheme.MainMenu.BackgroundColor.Enabled;
			textMainMenuColor.Text = editTheme.MainMenu.BackgroundColor.Value;

			checkMainMenuLogoImage.Checked = editTheme.MainMenu.LogoImage.Enabled;

			checkMainMenuImage.Checked = editTheme.MainMenu.BackgroundImage.Enabled;
			listMainMenuTileMethod.SelectedValue = editTheme.MainMenu.BackgroundImage.TileMethod.Value;

			checkSideBarColor.Checked = editTheme.SideBar.BackgroundColor.Enabled;
			textSideBarColor.Text = editTheme.SideBar.BackgroundColor.Value;

			checkSideBarLogoImage.Checked = editTheme.SideBar.LogoImage.Enabled;

			checkSideBarImage.Checked = editTheme.SideBar.BackgroundImage.Enabled;
			listSideBarTileMethod.SelectedValue = editTheme.SideBar.BackgroundImage.TileMethod.Value;

			textResultsRowColor.Text = editTheme.Results.RowColor;
			textResultsAlternateRowColor.Text = editTheme.Results.AlternateRowColor;
			textResultsSelectedRowColor.Text = editTheme.Results.SelectedRowColor;

			textGeneralFontColor.Text = editTheme.General.FontColor;
			textGeneralFontHighlightColor.Text = editTheme.General.FontHighlightColor;
			textGeneralMenuFontColor.Text = editTheme.General.MenuFontColor;
			textGeneralMenuBackgroundColor.Text = editTheme.General.MenuBackgroundColor;
		}

		/// <summary>
		/// Copies every control back into editTheme, mirroring LoadSavedValues. It does no checking
		/// itself, so ibApply_Click calls it only after AllColorsValid and AllImagesUploaded pass.
		/// </summary>
		protected void SaveValues()
		{
			editTheme.LoginPageBody.BackgroundColor.Enabled = checkLoginPageBodyColor.Checked;
			editTheme.LoginPageBody.BackgroundColor.Value = textLoginPageBodyColor.Text;

			editTheme.LoginPageBody.BackgroundImage.Enabled = checkLoginPageBodyImage.Checked;
			editTheme.LoginPageBody.BackgroundImage.TileMethod.Value = listLoginPageBodyTileMethod.SelectedValue;

			editTheme.LoginPageIsland.BackgroundColor.Enabled = checkLoginPageIslandColor.Checked;
			editTheme.LoginPageIsland.BackgroundColor.Value = textLoginPageIslandColor.Text;

			editTheme.LoginPageIsland.BackgroundImage.Enabled = checkLoginPageIslandImage.Checked;
			editTheme.LoginPageIsland.BackgroundImage.TileMethod.Value = listLoginPageIslandTileMethod.SelectedValue;

			editTheme.LoginPageIsland.Alignment = listLoginPageIslandAlignment.SelectedValue;
			editTheme.LoginPageIsland.Width = textLoginPageIslandWidth.ValueInt;
			editTheme.LoginPageIsland.Height = textLoginPageIslandHeight.ValueInt;
			editTheme.LoginPageIsland.TopMargin = textLoginPageIslandTopMargin.ValueInt;
			editTheme.LoginPageIsland.InputsPositionLeft = textLoginPageIslandInputPositionLeft.ValueInt;
			editTheme.LoginPageIsland.InputsPositionTop = textLoginPageIslandInputPositionTop.ValueInt;

			editTheme.MainMenu.BackgroundColor.Enabled = checkMainMenuColor.Checked;
			editTheme.MainMenu.BackgroundColor.Value = textMainMenuColor.Text;

			editTheme.MainMenu.LogoImage.Enabled = checkMainMenuLogoImage.Checked;

			editTheme.MainMenu.BackgroundImage.Enabled = checkMainMenuImage.Checked;
			editTheme.MainMenu.BackgroundImage.TileMethod.Value = listMainMenuTileMethod.SelectedValue;

			editTheme.SideBar.BackgroundColor.Enabled = checkSideBarColor.Checked;
			editTheme.SideBar.BackgroundColor.Value = textSideBarColor.Text;

			editTheme.SideBar.LogoImage.Enabled = checkSideBarLogoImage.Checked;

			editTheme.SideBar.BackgroundImage.Enabled = checkSideBarImage.Checked;
			editTheme.SideBar.BackgroundImage.TileMethod.Value = listSideBarTileMethod.SelectedValue;

			editTheme.Results.RowColor = textResultsRowColor.Text;
			editTheme.Results.AlternateRowColor = textResultsAlternateRowColor.Text;
			editTheme.Results.SelectedRowColor = textResultsSelectedRowColor.Text;

			editTheme.General.FontColor = textGeneralFontColor.Text;
			editTheme.General.FontHighlightColor = textGeneralFontHighlightColor.Text;
			editTheme.General.MenuFontColor = textGeneralMenuFontColor.Text;
			editTheme.General.MenuBackgroundColor = textGeneralMenuBackgroundColor.Text;
		}

		/// <summary>
		/// TryParse accepts "true" or "false" in any case. Anything else, including null or an
		/// empty string, gives false.
		/// </summary>
		protected bool GetBoolFromString(string stringBool)
		{
			bool result = false;
			if (!Boolean.TryParse(stringBool, out result))
			{
				return false;
			}
			else
			{
				return result;
			}
		}

		#endregion

		#region helper functions for validation
		/// <summary>
		/// Returns true if an image with the specified prefix exists.
		/// </summary>
		protected bool ImageExists(string filePrefix)
		{
			// Looks in the same folder the upload handlers write to for the current mode, so the
			// result matches what the user uploaded during this session for a new theme.
			string folder = isNew ? GetTempFolder() : editTheme.GetThemeFolder(HttpContext.Current);
			string[] existingFiles = System.IO.Directory.GetFiles(folder);
			foreach (string thefile in existingFiles)
			{
				// An exact name match, so "SideBar" does not match "SideBarLogo.png".
				string shortName = System.IO.Path.GetFileNameWithoutExtension(thefile);
				if (shortName == filePrefix)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Validates if all color inputs are valid colors where required.
		/// </summary>
		protected bool AllColorsValid(out string errorText)
		{
			// Accepts only a '#' and six hex digits. "#1a2B3c" passes, while "#abc", "1a2b3c" and
			// "red" fail.
			Regex regexColorHex = new Regex(@"^#[A-Fa-f0-9]{6}$");
			errorText = "";
			string howToProvideColors = "<br />" + GetLocalResourceObject("SR_ProvideColorsInHex").ToString();

			// Checks stop at the first failure, so only one message is shown at a time, each
			// followed by the shared hint about hex colors.
			if (checkLoginPageBodyColor.Checked && !regexColorHex.Match(textLoginPageBodyColor.Text).Success)
			{
				errorText = GetLocalResourceObject("SR_ProvideValidLoginPageBodyColor").ToString();
				errorText = errorText + howToProvideColors;
				return false;
			}
			if (checkLoginPageIslandColor.Checked && !regexColorHex.Match(textLoginPageIslandColor.Text).Success)
			{
				errorText = GetLocalResourceObject("SR_ProvideValidLoginPageIslandColor").ToString();
				errorText = errorText + howToProvideColors;
				return false;
			}
			if (checkMainMenuColor.Checked && !regexColorHex.Match(textMainMenuColor.Text).Success)
			{
				errorText = GetLocalResourceObject("SR_ProvideValidMainMenuColor").ToString();
				errorText = errorText + howToProvideColors;
				return false;
			}
			if (checkSideBarColor.Checked && !regexColorHex.Match(textSideBarColor.Text).Success)
			{
				errorText = GetLocalResourceObject("SR_ProvideValidSideBarColor").ToString();
				errorText = errorText + howToProvideColors;
				return false;
			}
			// note: row colors are always enabled
			if (!regexColorHex.Match(textResultsRowColor.Text).Success)
			{
				// The results and general colors are checked whether or not any checkbox is set.
				errorText = GetLocalResourceObject("SR_ProvideValidResultsRowColor").ToString();
				errorText = errorText + howToProvideColors;
				return false;
			}
			if (!regexColorHex.Match(textResultsAlternateRowColor.Text).Success)
			{
				errorText = GetLocalResourceObject("SR_ProvideValidResultsAlternateRowColor").ToString();
				errorText = errorText + howToProvideColors;
				return false;
			}
			if (!regexColorHex.Match(textResultsSelectedRowColor.Text).Success)
			{
				errorText = GetLocalResourceObject("SR_ProvideValidResultsSelectedRowColor").ToString();
				errorText = errorText + howToProvideColors;
				return false;
			}
			if (!regexColorHex.Match(textGeneralFontColor.Text).Success)
			{
				errorText = GetLocalResourceObject("SR_ProvideValidGeneralFontColor").ToString();
				errorText = errorText + howToProvideColors;
				return false;
			}
			if (!regexColorHex.Match(textGeneralFontHighlightColor.Text).Success)
			{
				errorText = GetLocalResourceObject("SR_ProvideValidGeneralFontHighlightColor").ToString();
				errorText = errorText + howToProvideColors;
				return false;
			}
			if (!regexColorHex.Match(textGeneralMenuFontColor.Text).Success)
			{
				errorText = GetLocalResourceObject("SR_ProvideValidGeneralMenuFontColor").ToString();
				errorText = errorText + howToProvideColors;
				return false;
			}
			if (!regexColorHex.Match(textGeneralMenuBackgroundColor.Text).Success)
			{
				errorText = GetLocalResourceObject("SR_ProvideValidGeneralMenuBackgroundColor").ToString();
				errorText = errorText + howToProvideColors;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Validates if all inputs where an image is enabled do not have an image missing.
		/// </summary>
		protected bool AllImagesUploaded(out string errorText)
		{
			// A slot needs a file only when its image checkbox is checked. The first missing file
			// ends the check with its own message.
			errorText = "";

			if (checkLoginPageBodyImage.Checked && !ImageExists(UITheme.Component.LoginPageBody.ToString()))
			{
				errorText = GetLocalResourceObject("SR_NoImageLoginPageBody").ToString();
				return false;
			}
			if (checkLoginPageIslandImage.Checked && !ImageExists(UITheme.Component.LoginPageIsland.ToString()))
			{
				errorText = GetLocalResourceObject("SR_NoImageLoginPageIsland").ToString();
				return false;
			}
			// Logo slots pass the component name with "Logo" added, which matches the file names
			// the logo upload handlers write.
			if (checkMainMenuLogoImage.Checked && !ImageExists(UITheme.Component.MainMenu.ToString() + "Logo"))
			{
				errorText = GetLocalResourceObject("SR_NoImageMainMenuLogo").ToString();
				return false;
			}
			if (checkMainMenuImage.Checked && !ImageExists(UITheme.Component.MainMenu.ToString()))
			{
				errorText = GetLocalResourceObject("SR_NoImageMainMenuBackground").ToString();
				return false;
			}
			if (checkSideBarLogoImage.Checked && !ImageExists(UITheme.Component.SideBar.ToString() + "Logo"))
			{
				errorText = GetLocalResourceObject("SR_NoImageSideBarLogo").ToString();
				return false;
			}
			if (checkSideBarImage.Checked && !ImageExists(UITheme.Component.SideBar.ToString()))
			{
				errorText = GetLocalResourceObject("SR_NoImageSideBarBackground").ToString();
				return false;
			}

			return true;
		}

		#endregion

		/// <summary>
		/// Generates the CSS needed for applying the theme.
		/// </summary>
		public static void GenerateCSS(UITheme editTheme, bool isMaster, bool isActive)
		{
			// Writing the theme's own files means the full theme, so isActive is forced on for the
			// help background logic below.
			if (isMaster)
			{
				isActive = true;
			}
			// Site-wide output goes to the Themes folder itself as active.css and activeHelp.css.
			// With isMaster, the two files are written inside the theme's folder as theme.css and
			// themeHelp.css.
			string themesFolderPath = FilePath.GetDirectory(System.Web.HttpContext.Current.Server.MapPath("~/Themes/"));

			try
			{
				#region generate theme.css
				string fullCSSPath = System.IO.Path.Combine(themesFolderPath, "active.css");
				if (isMaster)
				{
					fullCSSPath = System.IO.Path.Combine(editTheme.GetThemeFolder(HttpContext.Current), "theme.css");
				}

				using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fullCSSPath, false))
				{
					// The main stylesheet uses only the general colors and the selected-row color.
					// The colors are inserted as stored, with no checking here.
					sw.WriteLine("body { color:" + editTheme.General.FontColor + "; }");
					sw.WriteLine("span.cHeading { color:" + editTheme.General.FontHighlightColor + "; }");
					sw.WriteLine("div.navLink a:link { color:" + editTheme.General.FontColor + "; }");
					sw.WriteLine("div.navLink a:visited { color:" + editTheme.General.FontColor + "; }");
					sw.WriteLine("div.navLink a:active { color:" + editTheme.General.FontColor + "; }");
					sw.WriteLine("div.navLink a:hover { color:" + editTheme.General.FontHighlightColor + "; }");
					sw.WriteLine("a.linkButton:link { color:" + editTheme.General.FontColor + "; }");
					sw.WriteLine("a.linkButton:visited { color:" + editTheme.General.FontColor + "; }");
					sw.WriteLine("a.linkButton:active { color:" + editTheme.General.FontColor + "; }");
					sw.WriteLine("a.linkButton:hover { color:" + editTheme.General.FontHighlightColor + "; }");
					sw.WriteLine("a.actionButton:hover { color:" + editTheme.General.FontHighlightColor + "; }");
					sw.WriteLine(".actionHeader, div.navheader { background-color:" + editTheme.General.MenuBackgroundColor + ";");
					sw.WriteLine("border-top:solid 2px " + editTheme.General.FontHighlightColor + ";");
					sw.WriteLine("border-bottom:solid 2px " + editTheme.General.FontHighlightColor + "; }");
					sw.WriteLine(".actionHeader td { color:" + editTheme.General.MenuFontColor + "; }");
					sw.WriteLine("div.navheader { color:" + editTheme.General.MenuFontColor + "; }");
					sw.WriteLine(".igdd_ListItemHover { background-color:" + editTheme.Results.SelectedRowColor + "; }");
					sw.Flush();
					sw.Close();
				}
				#endregion

				#region generate themeHelp.css
				// The help stylesheet is built in the same way. Any exception while writing either
				// file is swallowed, so a failed write leaves the earlier file or a partly written
				// one, with no error.
				string fullHelpCSSPath = System.IO.Path.Combine(themesFolderPath, "activeHelp.css");
				if (isMaster)
				{
					fullHelpCSSPath = System.IO.Path.Combine(editTheme.GetThemeFolder(HttpContext.Current), "themeHelp.css");
				}

				using (System.IO.StreamWriter sw2 = new System.IO.StreamWriter(fullHelpCSSPath, false))
				{
					sw2.WriteLine("body {");
					// The body rule stays open here. Each branch below adds the background image
					// lines and writes the closing brace.
					if (editTheme.SideBar.BackgroundColor.Enabled)
					{
						sw2.WriteLine("background-color:" + editTheme.SideBar.BackgroundColor.Value + ";");
					}
					// For an active theme with the side-bar background enabled, the first file
					// named "SideBar" in the theme folder becomes the image.
					if (isActive && editTheme.SideBar.BackgroundImage.Enabled)
					{
						string[] existingFiles = System.IO.Directory.GetFiles(editTheme.GetThemeFolder(HttpContext.Current));
						bool foundImage = false;
						foreach (string thefile in existingFiles)
						{
							if (System.IO.Path.GetFileNameWithoutExtension(thefile) == UITheme.Component.SideBar.ToString())
							{
								foundImage = true;
								// The url is relative: the theme id in "N" format (32 hex digits,
								// no hyphens) followed by the file name, such as
								// "<id>/SideBar.png". The tile method's CSS value closes the rule.
								sw2.WriteLine("background-image:url('" + editTheme.Id.Value.ToString("N") + "/" + System.IO.Path.GetFileName(thefile) + "');");
								sw2.WriteLine("background-repeat:" + editTheme.SideBar.BackgroundImage.TileMethod.ValueCSS + "; }");
								break;
							}
						}
						// If no "SideBar" file is found, the rule is closed with a url of 'null',
						// so no real image is loaded.
						if (!foundImage)
						{
							sw2.WriteLine("background-image:url('null'); }");
						}
					}
					else if (isActive && !editTheme.SideBar.BackgroundImage.Enabled)
					{
						// An active theme with the image disabled gets the same 'null' url, which
						// turns off the default frame background.
						sw2.WriteLine("background-image:url('null'); }");
					}
					else
					{
						// A theme that is not active gets the stock frame image, color and
						// no-repeat. ibApply_Click uses this when it resets the site to the
						// default theme.
						sw2.WriteLine("background-image:url('../images/frame_background.png');");
						sw2.WriteLine("background-color:#c9c7b7;");
						sw2.WriteLine("background-repeat:no-repeat; }");
					}

					// The link rules follow the body rule and are written in every case.
					sw2.WriteLine("span.cHeading { color:" + editTheme.General.FontHighlightColor + "; }");
					sw2.WriteLine("a:link { color:" + editTheme.General.FontColor + "; }");
					sw2.WriteLine("a:visited { color:" + editTheme.General.FontColor + "; }");
					sw2.WriteLine("a:active { color:" + editTheme.General.FontColor + "; }");
					sw2.WriteLine("a:hover { color:" + editTheme.General.FontHighlightColor + "; }");
					sw2.WriteLine("div.navheader a:link { color:" + editTheme.General.MenuFontColor + "; }");
					sw2.WriteLine("div.navheader a:visited { color:" + editTheme.General.MenuFontColor + "; }");
					sw2.WriteLine("div.navheader a:active { color:" + editTheme.General.MenuFontColor + "; }");
					sw2.WriteLine("div.navheader a:hover { color:" + editTheme.General.FontHighlightColor + "; }");
					sw2.Flush();
					sw2.Close();
				}
				#endregion
			}
			catch
			{ }
		}

		#region Theme Membership
		/// <summary>
		/// Copies each membership row and its user's details into ThemeMembers. The list is sorted
		/// by user name and saved to ViewState for later postbacks.
		/// </summary>
		private void LoadThemeMembers()
		{
			foreach (UIThemeMember member in editTheme.UIThemeMemberCollectionByUIThemeId)
			{
				ThemeMembers.Add(new ThemeMember(member.UserId.Value, member.UpToUser.DomainUserName,
					member.UpToUser.FirstName, member.UpToUser.LastName, member.UpToUser.Email));
			}
			// Sorted before it is stored, so the members grid first shows users in name order.
			ThemeMembers.Sort(new ThemeMemberByDomainUserNameComparer());
			ViewState.Add(VS_ThemeMembers, ThemeMembers);
		}

		/// <summary>
		/// Loads every user and offers those who are neither in this theme's member list nor have a
		/// UIThemeMember record of their own. The result is stored in ViewState unsorted.
		/// </summary>
		private void CreateThemeMembersAvailable()
		{
			UserCollection users = new UserCollection();
			users.LoadAll();

			foreach (User user in users)
			{
				// Both conditions must hold. The first works from the in-memory ThemeMembers, and
				// the second from the user's related UIThemeMember record.
				if (ThemeMembers.Find(FindByIdPredicate(user.Id.Value)) == null &&
					!user.UIThemeMember.es.HasData)
				{
					ThemeMembersAvailable.Add(new ThemeMember(user.Id.Value, user.DomainUserName,
						user.FirstName, user.LastName, user.Email));
				}
			}
			ViewState.Add(VS_ThemeMembersAvailable, ThemeMembersAvailable);
		}

		/// <summary>
		/// Columns are added only once. DataKeyNames is set at the end of the setup, so its
		/// containing the Id column name means the columns already exist.
		/// </summary>
		private void BindMembersGrid()
		{
			User user = new User();
			// The column names come from the User query metadata, so the data fields match the
			// ThemeMember property names Id, DomainUserName, FirstName, LastName and Email.
			if (Array.IndexOf(gvMembers.DataKeyNames, user.Query.Id.ToString()) == -1)
			{
				BoundField tempField = new BoundField();

				tempField.DataField = user.Query.Id.ToString();
				tempField.Visible = false;
				gvMembers.Columns.Add(tempField);

				tempField = new BoundField();
				tempField.DataField = user.Query.DomainUserName.ToString();
				tempField.SortExpression = tempField.DataField;
				tempField.HeaderText = GetLocalResourceObject("SR_Username").ToString();
				tempField.ItemStyle.Font.Bold = true;
				gvMembers.Columns.Add(tempField);

				tempField = new BoundField();
				tempField.DataField = user.Query.FirstName.ToString();
				tempField.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
				gvMembers.Columns.Add(tempField);

				tempField = new BoundField();
				tempField.DataField = user.Query.LastName.ToString();
				tempField.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
				gvMembers.Columns.Add(tempField);

				tempField = new BoundField();
				tempField.DataField = user.Query.Email.ToString();
				tempField.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
				gvMembers.Columns.Add(tempField);

				// This is set last because it serves as the "columns already added" marker checked
				// above.
				gvMembers.DataKeyNames = new string[] { user.Query.Id.ToString() };
			}

			// The grid binds straight to the in-memory list, and the list count is passed along
			// with the data.
			gvMembers.DataSource = ThemeMembers;
			gvMembers.DataBind(ThemeMembers.Count);
		}

		/// <summary>
		/// Same one-time column setup as BindMembersGrid, but for the user picker. Here last name
		/// comes before first name, and every visible column has a sort expression.
		/// </summary>
		private void BindMembersAvailableGrid()
		{
			User user = new User();
			if (Array.IndexOf(gvUsers.DataKeyNames, user.Query.Id.ToString()) == -1)
			{
				BoundField tempField = new BoundField();

				tempField.DataField = user.Query.Id.ToString();
				tempField.Visible = false;
				gvUsers.Columns.Add(tempField);

				tempField = new BoundField();
				tempField.DataField = user.Query.DomainUserName.ToString();
				tempField.HeaderText = GetLocalResourceObject("SR_Username").ToString();
				tempField.SortExpression = tempField.DataField;
				tempField.ItemStyle.Font.Bold = true;
				gvUsers.Columns.Add(tempField);

				tempField = new BoundField();
				tempField.DataField = user.Query.LastName.ToString();
				tempField.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
				tempField.SortExpression = tempField.DataField;
				gvUsers.Columns.Add(tempField);

				tempField = new BoundField();
				tempField.DataField = user.Query.FirstName.ToString();
				tempField.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
				tempField.SortExpression = tempField.DataField;
				gvUsers.Columns.Add(tempField);

				tempField = new BoundField();
				tempField.DataField = user.Query.Email.ToString();
				tempField.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
				tempField.SortExpression = tempField.DataField;
				gvUsers.Columns.Add(tempField);

				gvUsers.DataKeyNames = new string[] { user.Query.Id.ToString() };
			}

			gvUsers.DataSource = ThemeMembersAvailable;
			gvUsers.DataBind(ThemeMembersAvailable.Count);
		}

		/// <summary>
		/// Captures the "checkAddUser" checkbox of every data row on the current page of gvUsers,
		/// keyed by that row's data key. A later entry for the same id overwrites the earlier one.
		/// </summary>
		protected void UpdateUserState()
		{
			foreach (GridViewRow row in gvUsers.Rows)
			{
				if (row.RowType == DataControlRowType.DataRow)
				{
					// The key is read through its string form and parsed back, so this works
					// whether the key is stored as a Guid or as text.
					Guid id = new Guid(gvUsers.DataKeys[row.RowIndex].Value.ToString());
					CheckBox checkAddUser = row.FindControl("checkAddUser") as CheckBox;

					if (checkAddUser != null)
					{
						if (!UserState.ContainsKey(id))
						{
							UserState.Add(id, checkAddUser.Checked);
						}
						else
						{
							UserState[id] = checkAddUser.Checked;
						}
					}
				}
			}
			// Session.Add replaces the slot, so ticks made on earlier pages are kept when the user
			// pages through the grid.
			Session.Add(Session_UserState, UserState);
		}

		/// <summary>
		/// The command argument is read as a row index into ThemeMembers. A non-numeric argument
		/// ends the handler, and other command names are ignored.
		/// </summary>
		protected void gvMembers_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			int index = 0;
			if (!Int32.TryParse(e.CommandArgument.ToString(), out index))
			{
				return;
			}

			// Removing a member moves that user back into the available list. Both lists are
			// sorted again and stored in ViewState so that the next postback sees the change.
			if (e.CommandName == "Remove")
			{
				ThemeMember member = ThemeMembers[index];
				ThemeMembers.RemoveAt(index);
				ThemeMembersAvailable.Add(member);
				ThemeMembersAvailable.Sort(new ThemeMemberByDomainUserNameComparer());
				ViewState.Add(VS_ThemeMembersAvailable, ThemeMembersAvailable);
				ThemeMembers.Sort(new ThemeMemberByDomainUserNameComparer());
				ViewState.Add(VS_ThemeMembers, ThemeMembers);
				BindMembersGrid();
			}
		}

		/// <summary>
		/// Only the page changes here. The list itself comes from ViewState.
		/// </summary>
		protected void gvMembers_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			gvMembers.PageIndex = e.NewPageIndex;
			BindMembersGrid();
		}

		/// <summary>
		/// Restores each row's checkbox from UserState while binding, so ticks made on other pages
		/// reappear. Ids never ticked keep the checkbox's default state.
		/// </summary>
		protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType != DataControlRowType.DataRow)
			{
				return;
			}

			// Here the key is cast directly, which requires the DataKeys value to be a boxed Guid.
			Guid id = (Guid)gvUsers.DataKeys[e.Row.RowIndex][0];

			if (UserState.ContainsKey(id))
			{
				CheckBox checkAddUser = e.Row.FindControl("checkAddUser") as CheckBox;

				if (checkAddUser != null)
				{
					checkAddUser.Checked = UserState[id];
				}
			}
		}

		protected void gvUsers_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			// The current page's ticks must be captured before the page index changes. After the
			// rebind, the old rows are gone.
			UpdateUserState();
			gvUsers.PageIndex = e.NewPageIndex;
			BindMembersAvailableGrid();
		}

		/// <summary>
		/// Opens the user picker with no ticks and on the first page. View 1 of mainView is the
		/// picker, and view 0 is the main form.
		/// </summary>
		protected void ibAddUser_Click(object sender, ButtonEventArgs e)
		{
			UserState.Clear();
			Session.Remove(Session_UserState);
			gvUsers.PageIndex = 0;
			BindMembersAvailableGrid();
			mainView.ActiveViewIndex = 1;
		}

		/// <summary>
		/// Adds every ticked available user to ThemeMembers and then takes those users out of the
		/// available list. It stores both lists and returns to the main form.
		/// </summary>
		protected void ibAddUserApply_Click(object sender, ButtonEventArgs e)
		{
			UpdateUserState();
			// UpdateUserState runs first so that ticks on the page being viewed are counted, along
			// with those kept from earlier pages.
			foreach (ThemeMember member in ThemeMembersAvailable)
			{
				if (UserState.ContainsKey(member.Id) && UserState[member.Id])
				{
					ThemeMembers.Add(new ThemeMember(member.Id, member.DomainUserName,
						member.FirstName, member.LastName, member.Email));
				}
			}
			// Ids ticked in UserState are removed from the available list. If an id is no longer
			// there, Find returns null and Remove does nothing.
			foreach (KeyValuePair<Guid, bool> pair in UserState)
			{
				if (pair.Value)
				{
					ThemeMembersAvailable.Remove(ThemeMembersAvailable.Find(FindByIdPredicate(pair.Key)));
				}
			}
			// The available list is stored without a new sort, so it keeps its existing order.
			ViewState.Add(VS_ThemeMembersAvailable, ThemeMembersAvailable);
			ThemeMembers.Sort(new ThemeMemberByDomainUserNameComparer());
			ViewState.Add(VS_ThemeMembers, ThemeMembers);
			BindMembersGrid();
			mainView.ActiveViewIndex = 0;
		}

		/// <summary>
		/// Leaves both lists untouched. Ticks stay in UserState until the next ibAddUser_Click
		/// clears them.
		/// </summary>
		protected void ibAddUserCancel_Click(object sender, ButtonEventArgs e)
		{
			mainView.ActiveViewIndex = 0;
		}
		#endregion

		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			// The name may contain word characters, hyphens, dots and spaces. "Blue Sky-2.0"
			// passes, while "Blue/Sky" and "" fail.
			Regex regexName = new Regex(@"^[\w_\-\.\ ]+$");
			if (!regexName.Match(textThemeName.Text).Success)
			{
				labelError.Text = GetLocalResourceObject("SR_ProvideValidThemeName").ToString() + "<br />" +
					GetLocalResourceObject("SR_ValidName").ToString();
				panelError.Visible = true;
				return;
			}

			// The name must be unique. It is looked up only for a new theme or when the name has
			// changed, so keeping the current name needs no lookup.
			if (isNew || textThemeName.Text != editTheme.Name)
			{
				UITheme existing = new UITheme();
				if (existing.LoadByName(textThemeName.Text))
				{
					labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
					panelError.Visible = true;
					return;
				}
			}

			#region Validate colors and images
			// Each validation step writes its message to labelError and stops the save, leaving
			// the form as entered.
			string errorText = "";
			if (!AllColorsValid(out errorText))
			{
				labelError.Text = errorText;
				panelError.Visible = true;
				return;
			}

			if (!AllImagesUploaded(out errorText))
			{
				labelError.Text = errorText;
				panelError.Visible = true;
				return;
			}
			#endregion

			// The name is trimmed when saved, and the settings are copied into the theme and
			// serialized to its Xml field before the first Save.
			editTheme.Name = textThemeName.Text.Trim();
			SaveValues();
			editTheme.Xml = editTheme.GenerateXml();
			editTheme.Save();

			#region save Theme Members
			// Members are changed after the first Save. Rows whose user is no longer in
			// ThemeMembers are marked for deletion.
			UpdateUserState();
			foreach (UIThemeMember member in editTheme.UIThemeMemberCollectionByUIThemeId)
			{
				if (ThemeMembers.Find(FindByIdPredicate(member.UserId.Value)) == null)
				{
					member.MarkAsDeleted();
				}
			}
			// A membership row is looked up by the user's id. A new row is added to this theme's
			// collection only when none is found.
			foreach (ThemeMember member in ThemeMembers)
			{
				UIThemeMember newModelAccessUser = new UIThemeMember();
				if (!newModelAccessUser.LoadByPrimaryKey(member.Id))
				{
					newModelAccessUser = editTheme.UIThemeMemberCollectionByUIThemeId.AddNew();
					newModelAccessUser.UserId = member.Id;
				}
			}
			// This second Save writes the membership additions and deletions.
			editTheme.Save();
			#endregion

			#region Move temp theme images to final location
			// For a new theme the uploads are still in the session temp folder. The theme folder
			// is emptied first, so only files from this session remain. Failed deletes and moves
			// are skipped without notice.
			if (isNew)
			{
				string[] oldFiles = System.IO.Directory.GetFiles(editTheme.GetThemeFolder(HttpContext.Current));
				foreach (string oldFilePath in oldFiles)
				{
					try
					{
						System.IO.File.Delete(oldFilePath);
					}
					catch
					{ };
				}
				string[] newFiles = System.IO.Directory.GetFiles(GetTempFolder());
				foreach (string newFilePath in newFiles)
				{
					try
					{
						System.IO.File.Move(newFilePath, System.IO.Path.Combine(editTheme.GetThemeFolder(HttpContext.Current),
							System.IO.Path.GetFileName(newFilePath)));
					}
					catch
					{ };
				}
				// The temp folder is removed only when every file has moved. Otherwise it is left
				// with the files that failed to move.
				if (System.IO.Directory.GetFiles(GetTempFolder()).Length == 0)
				{
					System.IO.Directory.Delete(GetTempFolder());
				}
			}
			#endregion

			// Writes theme.css and themeHelp.css into the theme folder, with the help background
			// worked out as if the theme were active.
			GenerateCSS(editTheme, true, true);  // create/update Theme Design folder CSS file

			// The archive is built after the images and CSS are in place, so the stored copy
			// includes them. A third Save writes it.
			editTheme.UIThemeStorage.Contents = editTheme.Archive(Context);
			editTheme.Save();

			#region Apply Theme if checkMakeActive is checked
			XmlKeyedSection.ActiveTheme theActiveTheme = new XmlKeyedSection.ActiveTheme();
			// When the theme is made active, the active theme settings are saved and the site-wide
			// active.css and activeHelp.css are rebuilt from this theme.
			if (checkMakeActive.Checked)
			{
				theActiveTheme.ThemeId = editTheme.Id.Value.ToString();
				theActiveTheme.ThemeName = editTheme.Name;
				theActiveTheme.SaveSettings();
				GenerateCSS(editTheme, false, true);
			}
			else if (theActiveTheme.ThemeId == editTheme.Id.Value.ToString())
			{
				// If this theme was active and the box is now cleared, the setting returns to the
				// empty Guid and "Default". The site CSS is rebuilt from a blank UITheme, with
				// isActive false, which selects the stock help background.
				theActiveTheme.ThemeId = Guid.Empty.ToString();
				theActiveTheme.ThemeName = "Default";
				theActiveTheme.SaveSettings();
				editTheme = new Dravobex.ContentCentral.BusinessObjects.UITheme();
				GenerateCSS(editTheme, false, false);
			}
			#endregion

			// The redirect ends the request after a successful save. Every failed check above
			// returns earlier and leaves the page in place.
			Response.Redirect("~/Classic/Admin/AdminThemes.aspx");
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			// Leaves without saving. Images already uploaded to the theme folder stay there.
			Response.Redirect("~/Classic/Admin/AdminThemes.aspx");
		}

		private static Predicate<ThemeMember> FindByIdPredicate(Guid id)
		{
			// Returns a predicate that matches members whose Id equals the captured id. It is used
			// with List.Find, which returns null when no member matches.
			return delegate(ThemeMember member)
			{
				return member.Id == id;
			};
		}

		/// <summary>
		/// Empty here. OnLoad calls it before redirecting when the theme id is not found, and
		/// session state for this page is cleared on each first load instead.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}
	}
}
