/*
 * Edits one v7 theme in the admin area: its name, whether it is the active theme, a primary and an
 * accent colour, a logo image, and the users who are members of it. OnLoad opens the theme named
 * by the "id" query value, or starts a new one when that value is absent. It then rebuilds the
 * page state for each request from ViewState (the member and candidate lists) and Session (the
 * checkbox choices in the user picker). The membership handlers change only those in-memory lists.
 * ibApply_Click validates the input, saves the theme and its member rows, moves a new theme's
 * uploaded files into its folder, writes theme.css, stores an archive and updates the active-theme
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;
using System.Text.RegularExpressions;

using Infragistics.Web.UI;
using Infragistics.Web.UI.EditorControls;
using Infragistics.WebUI.WebDataInput;
using O2S.Components.PDF4NET;
using ICSharpCode.SharpZipLib.Zip;
using Brettle.Web.NeatUpload;

using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminThemev7Details : AdminBasePage
    {
        /// <summary>
        /// Theme record being edited; OnLoad fills it from the database or starts it as a new row
        /// on every request.
        /// </summary>
        private UIThemev7 editThemev7 = new UIThemev7();
        /// <summary>
        /// Recomputed on each request from whether the "id" query value is present, so it holds on
        /// postbacks too.
        /// </summary>
        private bool isNew;

        /// <summary>
        /// Session key for the UserState dictionary of picker checkbox choices.
        /// </summary>
        private const string Session_UserState = "Session_UserState";

        protected WebScriptManager WebScriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected MultiView mainView;
        protected View viewTheme;
        protected Label Label2;
        protected CheckBox checkMakeActive;
        protected Label Label3;
        protected TextBox textThemeName;
        protected DropDownList listThemeComponents;
        protected MultiView themeComponents;
        protected View viewGeneral;
        protected Label Label31;
        protected DropDownList listGeneralPrimaryColorPresets;
        protected WebMaskEditor textGeneralPrimaryColor;
        protected Label Label32;
        protected DropDownList listGeneralAccentColorPresets;
        protected WebMaskEditor textGeneralAccentColor;
        protected Label Label15;
        protected Label labelGeneralLogoImageOnFile;
        protected Panel panelGeneralLogoImageUploadNew;
        protected WebImageButton btnGeneralLogoImageUploadNew;
        protected Panel panelGeneralLogoImageUploader;
        protected InputFile inputFileGeneralLogoImage;
        protected Brettle.Web.NeatUpload.ProgressBar progressBarGeneralLogoImage;
        protected WebImageButton btnGeneralLogoImageUpload;
        protected Label Label6;
        protected View viewMembership;
        protected GridViewWithPageInfo gvMembers;
        protected WebImageButton ibAddUser;
        protected Panel panelError;
        protected Label labelError;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;
        protected View viewAddUser;
        protected Label labelUsers;
        protected GridViewWithPageInfo gvUsers;
        protected WebImageButton ibAddUserApply;
        protected WebImageButton ibAddUserCancel;

        /// <summary>
        /// Kept in ViewState inside the member lists, which is why it is marked serializable.
        /// </summary>
        [Serializable]
        private class Themev7Member : IComparable<Themev7Member>
        {
            private Guid _Id = Guid.Empty;
            private string _DomainUserName = "";
            private string _FirstName = "";
            private string _LastName = "";
            private string _Email = "";

            public Themev7Member(Guid Id, string domainUserName, string firstName, string lastName, string email)
            {
                this.Id = Id;
                _DomainUserName = domainUserName;
                this.FirstName = firstName;
                this.LastName = lastName;
                this.Email = email;
            }

            public Guid Id
            {
                get { return _Id; }
                set { _Id = value; }
            }

            public string DomainUserName
            {
                get { return  _DomainUserName; }
                set { _DomainUserName = value; }
            }

            public string FirstName
            {
                get { return _FirstName; }
                set { _FirstName = value; }
            }

            public string LastName
            {
                get { return _LastName; }
                set { _LastName = value; }
            }

            public string Email
            {
                get { return _Email; }
                set { _Email = value; }
            }

            /// <summary>
            /// Compares a key made of the domain user name followed by its lower-cased form; for
            /// "Ann" the key is "Annann". The sorts in this page use
            /// Themev7MemberByDomainUserNameComparer instead.
            /// </summary>
            public int CompareTo(Themev7Member other)
            {
                string mine = this.DomainUserName.ToString() + this.DomainUserName.ToLower();
                string theirs = other.DomainUserName.ToString() + other.DomainUserName.ToLower();

                return mine.CompareTo(theirs);
            }
        }
        /// <summary>
        /// ViewState key for Themev7Members, the users currently shown as members of the theme.
        /// </summary>
        private const string VS_Themev7Members = "VS_Themev7Members";
        private List<Themev7Member> Themev7Members = new List<Themev7Member>();
        /// <summary>
        /// ViewState key for Themev7MembersAvailable, the users offered in the add-user grid.
        /// </summary>
        private const string VS_Themev7MembersAvailable = "VS_Themev7MembersAvailable";
        private List<Themev7Member> Themev7MembersAvailable = new List<Themev7Member>();
        /// <summary>
        /// Maps a user id to the last checked state of that user's checkbox in gvUsers, across all
        /// of its pages.
        /// </summary>
        private Dictionary<Guid, bool> UserState = new Dictionary<Guid, bool>();

        /// <summary>
        /// Orders members by DomainUserName with the culture-aware string.CompareTo; used before
        /// each list is stored back to ViewState.
        /// </summary>
        private class Themev7MemberByDomainUserNameComparer : IComparer<Themev7Member>
        {
            public int Compare(Themev7Member x, Themev7Member y)
            {
                return x.DomainUserName.CompareTo(y.DomainUserName);
            }
        }

        /// <summary>
        /// Preset name to colour value, read from colors.csv on every request.
        /// </summary>
        private Dictionary<string,string> colorPresets = new Dictionary<string, string>();

        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit runs, so the base page already has the Themes permission type
            // during its own init.
            this.PagePermissionType = AdminPermission.PermissionType.Themes;

            base.OnInit(e);
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // With no "id" the page creates a new theme; otherwise it loads the one with that
            // Guid. A value that is not a Guid makes the Guid constructor throw.
            if (Request.QueryString["id"] == null)
            {
                editThemev7.AddNew();
                this.isNew = true;
            }
            else
            {
                // If no theme has that key, the page leaves for the main admin menu;
                // Response.Redirect ends the request here.
                if (!editThemev7.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminMainMenu.aspx");
                }
            }

            // Each line of colors.csv is split on commas: the first field is the preset name and
            // the second the colour. A line with no comma throws, and a repeated name throws from
            // Dictionary.Add.
            string colorsLocation = HttpContext.Current.Server.MapPath("~/Admin/colors.csv");
            using (StreamReader sr = new StreamReader(colorsLocation))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    colorPresets.Add(line.Split(',')[0], line.Split(',')[1]);
                }
                
                sr.Close();
            }

            panelError.Visible = false;

            // On postback the lists and picker choices come back from ViewState and Session, so
            // changes made in earlier handlers carry over.
            if (IsPostBack)
            {
                if (Session[AdminThemev7Details.Session_UserState] != null)
                {
                    UserState =  (Dictionary<Guid, bool>)Session[AdminThemev7Details.Session_UserState];
                }

                if (ViewState[VS_Themev7Members] != null)
                {
                    Themev7Members = (ViewState[VS_Themev7Members] as List<Themev7Member>);
                }
                if (ViewState[VS_Themev7MembersAvailable] != null)
                {
                    Themev7MembersAvailable = (ViewState[VS_Themev7MembersAvailable] as List<Themev7Member>);
                }
            }
            else
            {
                // A first visit drops any picker choices and lists left over from an earlier visit
                // in the same session.
                Session.Remove(AdminThemev7Details.Session_UserState);
                ViewState.Remove(VS_Themev7Members);
                ViewState.Remove(VS_Themev7MembersAvailable);

                // Fills the component selector with one item per UIThemev7.Component value: the
                // localized text is shown and the enum name is kept as the value.
                foreach (UIThemev7.Component comp in Enum.GetValues(typeof(UIThemev7.Component)))
                {
                    listThemeComponents.Items.Add(new ListItem(comp.ToLocalizedString<UIThemev7.Component>(), comp.ToString()));
                }
                listThemeComponents.SelectedIndex = 0;
                listThemeComponents.Attributes.Add("style", "font-family:Arial,Helvetica;font-size:16px;font-weight:bold");

                // The same ListItem instance is added to both preset lists, so both show the same
                // names and colour values.
                foreach (var color in colorPresets)
                {
                    ListItem item = new ListItem(color.Key, color.Value);

                    listGeneralPrimaryColorPresets.Items.Add(item);
                    listGeneralAccentColorPresets.Items.Add(item);
                }

                // An existing theme gets its members, active flag, name, colours and logo state; a
                // new theme shows the default colours of its fresh General section.
                if (!isNew)
                {
                    this.LoadThemev7Members();

                    XmlKeyedSection.ActiveThemev7 activeXmlKey = new XmlKeyedSection.ActiveThemev7();

                    // The checkbox starts checked only when the stored active-theme id equals this
                    // theme's id.
                    if (activeXmlKey.Themev7Id == editThemev7.Id.Value)
                    {
                        this.checkMakeActive.Checked = true;
                    }

                    this.textThemeName.Text = editThemev7.Name;

                    LoadSavedValues();

                    if (ImageExists("GeneralLogo"))
                    {
                        labelGeneralLogoImageOnFile.Visible = true;
                    }
                }
                else
                {
                    this.textGeneralPrimaryColor.Text = editThemev7.General.PrimaryColor;
                    this.textGeneralAccentColor.Text = editThemev7.General.AccentColor;
                }

                // Runs after LoadThemev7Members so that users who are already members are left out
                // of the candidate list.
                this.CreateThemev7MembersAvailable();

                // A new theme has no logo yet, so the upload control is shown at once; an existing
                // theme first shows the "upload new" button.
                if (isNew)
                {
                    this.panelGeneralLogoImageUploadNew.Visible = false;
                    this.panelGeneralLogoImageUploader.Visible = true;
                }
                else
                {
                    this.panelGeneralLogoImageUploadNew.Visible = true;
                    this.panelGeneralLogoImageUploader.Visible = false;
                }
            }

            // Runs on every request because ListItem attributes are not kept in ViewState, so the
            // colour styling would be lost after a postback.
            SetColorPresetsBackground(listGeneralPrimaryColorPresets);
            SetColorPresetsBackground(listGeneralAccentColorPresets);
            // The shown component view uses the selector's index, so the views in themeComponents
            // must be in the same order as the enum values that fill listThemeComponents.
            themeComponents.ActiveViewIndex = listThemeComponents.SelectedIndex;

            // Points the top frame's help link at the selected component; with "General" selected
            // the path becomes 'Admin/c_websiteadmin_config_themes_general.html'.
            string script = "window.ccTop.helpLocation = 'Admin/c_websiteadmin_config_themes_" + listThemeComponents.SelectedValue.ToLower() + ".html';";
            ClientScript.RegisterStartupScript(GetType(), "setHelp", script, true);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Bound here, after all event handlers have run, so the members grid shows the list as
            // changed in this request.
            if (themeComponents.GetActiveView().ID == "viewMembership")
                this.BindMembersGrid();
        }

        /// <summary>
        /// Colours each preset entry with its own value as the background. Entries with an empty
        /// value get no style, and "#000000" also gets white text so the name stays readable.
        /// </summary>
        protected void SetColorPresetsBackground(DropDownList list)
        {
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
        /// Uploads for a theme that is not saved yet go to Themes\temp\&lt;session id&gt;, created
        /// on demand. Each browser session gets its own folder until ibApply_Click moves the files
        /// out.
        /// </summary>
        protected string GetTempFolder()
        {
            string themesFolder = FilePath.GetDirectory(HttpContext.Current.Server.MapPath("~/Themes/"));

            Guid userId = this.myUtil.GetCurrentUser(this).Id.Value;
            string tempFolder = Path.Combine(themesFolder, "temp\\" + HttpContext.Current.Session.SessionID);
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }

            return tempFolder;
        }
        /// <summary>
        /// Deletes every file whose name, without its extension, equals filePrefix exactly, so only
        /// one logo of any type remains; a file that cannot be deleted is left in place.
        /// </summary>
        protected void RemoveExistingFiles(string folder, string filePrefix)
        {
            string[] oldFiles = Directory.GetFiles(folder);
            foreach (string oldFile in oldFiles)
            {
                string existingFileName = Path.GetFileNameWithoutExtension(oldFile);
                if (existingFileName == filePrefix)
                {
                    try
                    {
                        File.Delete(oldFile);
                    }
                    catch { /* we tried */ }
                }
            }
        }

        /// <summary>
        /// Does nothing when no file was posted. Any error while storing the file is swallowed, and
        /// the panels then stay as they were.
        /// </summary>
        protected void btnGeneralLogoImageUpload_Click(object sender, ButtonEventArgs e)
        {
            if (!inputFileGeneralLogoImage.HasFile)
            {
                return;
            }

            try
            {
                // An unsaved theme stores the file in the session's temp folder; a saved theme
                // stores it directly in its own theme folder.
                string folder = isNew ? GetTempFolder() : editThemev7.GetThemeFolder(HttpContext.Current);

                // Removes an earlier logo first, because a new upload with a different extension
                // would otherwise leave two files named GeneralLogo.
                RemoveExistingFiles(folder, UIThemev7.Component.General.ToString() + "Logo");

                // Only the extension of the uploaded name is kept: an upload named "brand.png" is
                // stored as GeneralLogo.png.
                string fileName = Path.Combine(folder, UIThemev7.Component.General.ToString() + "Logo.img");
                fileName = Path.ChangeExtension(fileName, Path.GetExtension(inputFileGeneralLogoImage.FileName));

                inputFileGeneralLogoImage.MoveTo(fileName, MoveToOptions.Overwrite);

                labelGeneralLogoImageOnFile.Visible = true;
                panelGeneralLogoImageUploadNew.Visible = true;
                panelGeneralLogoImageUploader.Visible = false;
            }
            catch {}
        }
        /// <summary>
        /// Swaps the "upload new" button for the uploader so an existing logo can be replaced.
        /// </summary>
        protected void btnGeneralLogoImageUploadNew_Click(object sender, ButtonEventArgs e)
        {
            panelGeneralLogoImageUploadNew.Visible = false;
            panelGeneralLogoImageUploader.Visible = true;
        }

        /// <summary>
        /// Copies the stored General colours into the two editors.
        /// </summary>
        protected void LoadSavedValues()
        {
            this.textGeneralPrimaryColor.Text = editThemev7.General.PrimaryColor;
            this.textGeneralAccentColor.Text = editThemev7.General.AccentColor;
        }

        /// <summary>
        /// Writes the edited colours back into the theme's General section before ibApply_Click
        /// generates the XML.
        /// </summary>
        protected void SaveValues()
        {
            editThemev7.General.PrimaryColor = this.textGeneralPrimaryColor.Text;
            editThemev7.General.AccentColor = this.textGeneralAccentColor.Text;
        }

        /// <summary>
        /// Returns the parsed value, or false for null or any text that Boolean.TryParse rejects;
        /// only "true" or "false" in any letter case parse.
        /// </summary>
        protected bool GetBoolFromString(string stringBool)
        {
            bool test = false;

            if (!Boolean.TryParse(stringBool, out test))
            {
                return false;
            }

            return test;
        }

        /// <summary>
        /// Looks in the temp folder for a new theme and the theme folder otherwise. For a new
        /// theme, GetTempFolder also creates the temp folder.
        /// </summary>
        protected bool ImageExists(string filePrefix)
        {
            string folder = isNew ? GetTempFolder() : editThemev7.GetThemeFolder(HttpContext.Current);

            string[] files = Directory.GetFiles(folder);
            foreach (string f in files)
            {
                string fileName = Path.GetFileNameWithoutExtension(f);

                // Plain ordinal equality, so "GeneralLogo.jpg" matches "GeneralLogo" but
                // "generallogo.jpg" does not.
                if (fileName == filePrefix)
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Each colour must be "#" followed by exactly six hex digits: "#1a2B3c" passes, while
        /// "#FFF" and "1A2B3C" fail.
        /// </summary>
        protected bool AllColorsValid(out string errorText)
        {
            Regex regex = new Regex("^#[A-Fa-f0-9]{6}$");

            errorText = "";
            string hexHelp = "<br />" + GetLocalResourceObject("SR_ProvideColorsInHex").ToString();

            // The primary colour is checked first, and only the first failure is reported, with
            // the hex hint appended.
            if (!regex.Match(this.textGeneralPrimaryColor.Text).Success)
            {
                errorText = GetLocalResourceObject("SR_ProvideValidGeneralFontColor").ToString();
                errorText += hexHelp;

                return false;
            }
            if (!regex.Match(this.textGeneralAccentColor.Text).Success)
            {
                errorText = GetLocalResourceObject("SR_ProvideValidGeneralFontHighlightColor").ToString();
                errorText += hexHelp;

                return false;
            }
            
            return true;
        }
        /// <summary>
        /// Fails only when no GeneralLogo file of any extension is in the theme's current folder.
        /// </summary>
        protected bool AllImagesUploaded(out string errorText)
        {
            errorText = "";

            // general

            if (!ImageExists(UIThemev7.Component.General.ToString() + "Logo"))
            {
                errorText = GetLocalResourceObject("SR_NoImageGeneralLogo").ToString();
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Overwrites theme.css in the theme folder with rules built from the two colours; any
        /// error, such as a colour ColorTranslator cannot parse, is swallowed and leaves the file
        /// unwritten or partly written.
        /// </summary>
        public static void GenerateCSS(UIThemev7 editTheme)
        {
            string themesFolder = FilePath.GetDirectory(HttpContext.Current.Server.MapPath("~/Themes/"));

            try {
                string cssFile = Path.Combine(editTheme.GetThemeFolder(HttpContext.Current), "theme.css");
                using (StreamWriter sw = new StreamWriter(cssFile, false))
                {
                    sw.WriteLine();

                    // Braces are doubled so String.Format writes literal CSS braces around the
                    // inserted colour.
                    sw.WriteLine(String.Format("#__toolbar,#__contentaddbutton {{ background-color:{0}; }}", editTheme.General.PrimaryColor));
                    sw.WriteLine(String.Format(".__textbox_input:focus,.__textbox_textarea_multiline:focus,._ODCB_DisplayInput:focus,.__tabgroup_tabbutton_selected {{ border-bottom-color:{0}; }}", editTheme.General.PrimaryColor));

                    // ColorTranslator.FromHtml parses the validated "#RRGGBB" value into its red,
                    // green and blue bytes.
                    System.Drawing.Color primary = System.Drawing.ColorTranslator.FromHtml(editTheme.General.PrimaryColor);

                    // The hover colour is each channel scaled by 0.9 and rounded by
                    // Convert.ToByte: for #FF8000, 229.5 rounds to 230 and 115.2 to 115, giving
                    // #E67300.
                    System.Drawing.Color hoverBg = System.Drawing.Color.FromArgb(Convert.ToByte(primary.R * 0.9), Convert.ToByte(primary.G * 0.9), Convert.ToByte(primary.B * 0.9));
                    sw.WriteLine(String.Format("#__toolbar_user:hover {{ background-color:{0}; }}", ConvertToHex(hoverBg)));

                    // The pressed colour scales each channel by 0.8: #FF8000 becomes 204, 102, 0,
                    // written as #CC6600.
                    System.Drawing.Color activeBg = System.Drawing.Color.FromArgb(Convert.ToByte(primary.R * 0.8), Convert.ToByte(primary.G * 0.8), Convert.ToByte(primary.B * 0.8));
                    sw.WriteLine(String.Format("#__toolbar_user:active {{ background-color:{0}; }}", ConvertToHex(activeBg)));

                    sw.WriteLine(String.Format(".__userdrawer_bubblecontent,.__infobar_actionbutton_bubblecontent {{ background-color:{0}; }}", editTheme.General.AccentColor));

                    sw.Flush();

                    sw.Close();
                }
            }
            catch {}
        }
        /// <summary>
        /// Formats each channel as two upper-case hex digits; red 230, green 115, blue 0 gives
        /// "#E67300".
        /// </summary>
        private static string ConvertToHex(System.Drawing.Color color)
        {
            return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        /// <summary>
        /// Builds Themev7Members from the theme's stored member rows, using the linked user for
        /// names and email. The list is sorted by domain user name and stored in ViewState.
        /// </summary>
        private void LoadThemev7Members()
        {
            foreach (UIThemev7Member themev7Member in editThemev7.UIThemev7MemberCollectionByUIThemev7Id)
            {
                Themev7Members.Add(new Themev7Member(themev7Member.UserId.Value, themev7Member.UpToUser.DomainUserName, themev7Member.UpToUser.FirstName,
                    themev7Member.UpToUser.LastName, themev7Member.UpToUser.Email));
            }
            // Every change to the member list ends with this sort and a store to ViewState, so the
            // grid order stays stable across postbacks.
            Themev7Members.Sort(new Themev7MemberByDomainUserNameComparer());
            ViewState.Add(VS_Themev7Members, Themev7Members);
        }

        /// <summary>
        /// Loads all users and offers those who are not in Themev7Members and whose UIThemev7Member
        /// has no data. The result goes to ViewState.
        /// </summary>
        private void CreateThemev7MembersAvailable()
        {
            UserCollection users = new UserCollection();
            users.LoadAll();

            foreach (User user in users)
            {
                 //If the user is a member, do not add it to users available

                if (Themev7Members.Find(FindByIdPredicate(user.Id.Value)) != null)
                {
                    // Skips current members of this theme so that no user is both a member and a
                    // candidate.
                    continue;
                }

                // Users with a loaded UIThemev7Member record are left out of the candidates.
                if (!user.UIThemev7Member.es.HasData)
                {
                    Themev7MembersAvailable.Add(new Themev7Member(user.Id.Value, user.DomainUserName, user.FirstName, user.LastName, user.Email));
                }
            }

            ViewState.Add(VS_Themev7MembersAvailable, Themev7MembersAvailable);
        }

        /// <summary>
        /// Binds Themev7Members to gvMembers, adding the columns only once: a hidden Id column,
        /// then username, first name, last name and email.
        /// </summary>
        private void BindMembersGrid()
        {
            User user = new User();

            // DataKeyNames holds the Id field name only after the columns have been added, so this
            // guard stops them from being added again on later binds.
            if (Array.IndexOf(gvMembers.DataKeyNames, user.Query.Id.ToString()) == -1)
            {
                BoundField newField;

                // The hidden Id column comes first; DataKeyNames makes each row's user id
                // available through gvMembers.DataKeys.
                newField = new BoundField();
                newField.DataField = user.Query.Id.ToString();
                newField.Visible = false;
                gvMembers.Columns.Add(newField);

                newField = new BoundField();
                newField.DataField = user.Query.DomainUserName.ToString();
				newField.SortExpression = newField.DataField;
                newField.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                newField.ItemStyle.Font.Bold = true;
                gvMembers.Columns.Add(newField);

                newField = new BoundField();
                newField.DataField = user.Query.FirstName.ToString();
                newField.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                gvMembers.Columns.Add(newField);

                newField = new BoundField();
                newField.DataField = user.Query.LastName.ToString();
                newField.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                gvMembers.Columns.Add(newField);

                newField = new BoundField();
                newField.DataField = user.Query.Email.ToString();
                newField.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                gvMembers.Columns.Add(newField);

                gvMembers.DataKeyNames = new string[] { user.Query.Id.ToString() };

            }

            // The grid reads the in-memory list, not the database, so unsaved membership changes
            // are visible until Apply is pressed.
            gvMembers.DataSource = Themev7Members;
            gvMembers.DataBind(Themev7Members.Count);
        }
        /// <summary>
        /// Binds the candidate list to gvUsers with the same one-time column setup as
        /// BindMembersGrid, but here every visible column is sortable and last name comes before
        /// first name.
        /// </summary>
        private void BindMembersAvailableGrid()
        {
            User user = new User();

            if (Array.IndexOf(gvUsers.DataKeyNames, user.Query.Id.ToString()) == -1)
            {
                BoundField newField;

                newField = new BoundField();
                newField.DataField = user.Query.Id.ToString();
                newField.Visible = false;
                gvUsers.Columns.Add(newField);

                newField = new BoundField();
                newField.DataField = user.Query.DomainUserName.ToString();
                newField.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                newField.SortExpression = newField.DataField;
                newField.ItemStyle.Font.Bold = true;
                gvUsers.Columns.Add(newField);

                newField = new BoundField();
                newField.DataField = user.Query.LastName.ToString();
				newField.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                newField.SortExpression = newField.DataField;
                gvUsers.Columns.Add(newField);
                
                newField = new BoundField();
                newField.DataField = user.Query.FirstName.ToString();
				newField.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                newField.SortExpression = newField.DataField;
                gvUsers.Columns.Add(newField);

                newField = new BoundField();
                newField.DataField = user.Query.Email.ToString();
				newField.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                newField.SortExpression = newField.DataField;
                gvUsers.Columns.Add(newField);

                gvUsers.DataKeyNames = new string[] { user.Query.Id.ToString() };

            }

            // gvUsers_RowDataBound runs for each row during this bind and restores checkbox states
            // saved in UserState.
            gvUsers.DataSource = Themev7MembersAvailable;
            gvUsers.DataBind(Themev7MembersAvailable.Count);
        }
        /// <summary>
        /// Reads the checkbox in each data row of gvUsers' current page and records its state under
        /// that row's user id. Entries for other pages are kept. The dictionary is stored back into
        /// Session.
        /// </summary>
        protected void UpdateUserState()
        {
            foreach (GridViewRow row in gvUsers.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    // The user id comes from the row's data key, which BindMembersAvailableGrid
                    // sets to the Id field.
                    Guid userId = new Guid(gvUsers.DataKeys[row.RowIndex].Value.ToString());

                    CheckBox checkAddUser = row.FindControl("checkAddUser") as CheckBox;
                    if (checkAddUser != null)
                    {
                        if (!this.UserState.ContainsKey(userId))
                        {
                            UserState.Add(userId, checkAddUser.Checked);
                        }
                        else
                        {
                            UserState[userId] = checkAddUser.Checked;
                        }
                    }
                }
            }

            // Stored in Session rather than ViewState, and read back in OnLoad on the next
            // postback.
            Session.Add(AdminThemev7Details.Session_UserState, UserState);
        }
        
        /// <summary>
        /// Removes a member when the "Remove" command arrives, moves that user back to the
        /// candidates, re-sorts both lists, stores them and rebinds. Other commands, or an argument
        /// that is not an integer, do nothing.
        /// </summary>
        protected void gvMembers_RowCommand(object sender, GridViewCommandEventArgs e)
        {
			Int32 rowIndex = 0;

			// The command argument is used directly as the index into Themev7Members.
			if (!Int32.TryParse(e.CommandArgument.ToString(), out rowIndex))
			{
				return;
			}

			if (e.CommandName == "Remove")
			{
				// The same object is moved into the candidate list, so the user can be picked
				// again without reloading.
				Themev7Member user = Themev7Members[rowIndex];

				Themev7Members.RemoveAt(rowIndex);
				Themev7MembersAvailable.Add(user);

				Themev7MembersAvailable.Sort(new Themev7MemberByDomainUserNameComparer());
				ViewState.Add(VS_Themev7MembersAvailable, Themev7MembersAvailable);

				Themev7Members.Sort(new Themev7MemberByDomainUserNameComparer());
				ViewState.Add(VS_Themev7Members, Themev7Members);

				this.BindMembersGrid();
			}
        }
        /// <summary>
        /// Rebinds at the new page from the in-memory list.
        /// </summary>
        protected void gvMembers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            this.gvMembers.PageIndex = e.NewPageIndex;
            this.BindMembersGrid();
        }
        /// <summary>
        /// Restores each row's checkbox from UserState so that choices survive paging; users with
        /// no entry keep the template's default.
        /// </summary>
        protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            // Uses the first data key value, the user's Guid, to look up the saved choice.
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
        /// <summary>
        /// Saves the current page's checkboxes before the page index changes; the rebind would
        /// otherwise discard choices made on the page being left.
        /// </summary>
        protected void gvUsers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            this.UpdateUserState();
            gvUsers.PageIndex = e.NewPageIndex;
            this.BindMembersAvailableGrid();
        }
        /// <summary>
        /// Starts a new pick: earlier choices are cleared from memory and Session, and the grid
        /// opens at its first page.
        /// </summary>
        protected void ibAddUser_Click(object sender, ButtonEventArgs e)
        {
            this.UserState.Clear();
            Session.Remove(AdminThemev7Details.Session_UserState);

            gvUsers.PageIndex = 0;
            this.BindMembersAvailableGrid();

            // Switches mainView to its second view, which holds the user picker; index 0 returns
            // to the theme editor.
            mainView.ActiveViewIndex = 1;
        }
        /// <summary>
        /// Records the current page's checkboxes, then copies every checked candidate into
        /// Themev7Members as a new object.
        /// </summary>
        protected void ibAddUserApply_Click(object sender, ButtonEventArgs e)
        {
            UpdateUserState();
            
			foreach (Themev7Member user in Themev7MembersAvailable)
			{
                if (UserState.ContainsKey(user.Id) && UserState[user.Id] == true)
                {
                    Themev7Members.Add(new Themev7Member(user.Id, user.DomainUserName, user.FirstName, user.LastName, user.Email));
                }
			}
            // A second pass removes the checked users from the candidates. This runs after the
            // copy loop so that removing items does not alter the list while it is being
            // enumerated.
            foreach(var userPair in UserState)
            {
                if (userPair.Value == true)
                {
                    // Find returns null for an id that is not a candidate, and removing null from
                    // the list simply does nothing.
                    Themev7MembersAvailable.Remove(Themev7MembersAvailable.Find(FindByIdPredicate(userPair.Key)));
                }
            }

			ViewState.Add(VS_Themev7MembersAvailable, Themev7MembersAvailable);

			// Only the member list is re-sorted here; the candidate list keeps its order minus the
			// users that were removed.
			Themev7Members.Sort(new Themev7MemberByDomainUserNameComparer());
			ViewState.Add(VS_Themev7Members, Themev7Members);

			this.BindMembersGrid();

            mainView.ActiveViewIndex = 0;
        }
        /// <summary>
        /// Leaves the picker without applying anything; the checked states stay in UserState and
        /// Session until the next Add User click clears them.
        /// </summary>
        protected void ibAddUserCancel_Click(object sender, ButtonEventArgs e)
        {
            mainView.ActiveViewIndex = 0;
        }

        /// <summary>
        /// Checks the name, name clash, colours and logo in that order, and stops at the first
        /// failure with its message in panelError. On success it saves everything and redirects to
        /// the themes list.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // Allows letters, digits, underscores, hyphens, dots and spaces; "My Theme-2" passes,
            // while "a/b" and an empty name fail.
            Regex nameRegex = new Regex(@"^[\w_\-\.\ ]+$");
            if (!nameRegex.Match(this.textThemeName.Text).Success)
            {
                labelError.Text = GetLocalResourceObject("SR_ProvideValidThemeName").ToString() + "<br />" + GetLocalResourceObject("SR_ValidName").ToString();
                panelError.Visible = true;

                return;
            }

            // Checks for a name clash only when the name is new or has changed, so saving an
            // existing theme under its own name is not rejected.
            if (isNew || textThemeName.Text != editThemev7.Name)
            {
                UIThemev7 newTheme = new UIThemev7();
                if (newTheme.LoadByName(this.textThemeName.Text))
                {
                    labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
                    panelError.Visible = true;

                    return;                    
                }
            }

            // validate

            string errorText = "";
            // errorText comes back localized, including the hex hint for a colour failure.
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

            // save

            editThemev7.Name = this.textThemeName.Text.Trim();
            // The colours must be written into the theme before GenerateXml so that the stored XML
            // contains them.
            SaveValues();
            editThemev7.Xml = editThemev7.GenerateXml();
            editThemev7.Save();

            // members

            UpdateUserState();

            // Marks stored member rows as deleted when their user is no longer in Themev7Members;
            // the deletion happens at the next Save.
            foreach (UIThemev7Member member in editThemev7.UIThemev7MemberCollectionByUIThemev7Id)
            {
                // delete member if they are not in the list

                if (Themev7Members.Find(FindByIdPredicate(member.UserId.Value)) == null)
                {
                    // Only marks the row; the second editThemev7.Save call removes it.
                    member.MarkAsDeleted();
                }
            }
            foreach (Themev7Member user in Themev7Members)
            {
                // add the member if they do not exist

                UIThemev7Member member = new UIThemev7Member();

                // A user is added only when no UIThemev7Member row loads with that user id as its
                // key; otherwise no new row is created.
                if (!member.LoadByPrimaryKey(user.Id))
                {
                    member = editThemev7.UIThemev7MemberCollectionByUIThemev7Id.AddNew();
                    member.UserId = user.Id;
                }
            }

            // Persists the deletions and additions made to the member collection.
            editThemev7.Save();

            // move image files from temp (if creating new)

            if (isNew)
            {
                // For a new theme, files already in its folder are removed before the session's
                // temp files are moved in; a file that cannot be deleted or moved is skipped.
                string[] themeFiles = Directory.GetFiles(editThemev7.GetThemeFolder(HttpContext.Current));
                foreach (string f in themeFiles)
                {
                    try
                    {
                        File.Delete(f);
                    }
                    catch { }
                }

                // Moves each temp file under its own name, so GeneralLogo.<ext> ends up in the
                // theme folder.
                string[] tempFiles = Directory.GetFiles(GetTempFolder());
                foreach (string f in tempFiles)
                {
                    try
                    {
                        File.Move(f, Path.Combine(editThemev7.GetThemeFolder(HttpContext.Current), Path.GetFileName(f)));
                    }
                    catch { }
                }

                // The temp folder is deleted only when it is empty; GetTempFolder recreates it if
                // it was removed earlier.
                if (Directory.GetFiles(GetTempFolder()).Length == 0)
                {
                    Directory.Delete(GetTempFolder());
                }
            }

            // generate css

            GenerateCSS(editThemev7);
            // GenerateCSS runs first, so theme.css is already in the folder when the archive is
            // built. The archive is stored in UIThemev7Storage and saved by the third Save.
            editThemev7.UIThemev7Storage.Contents = editThemev7.Archive(this.Context);

            editThemev7.Save();

            // activate

            XmlKeyedSection.ActiveThemev7 activeXmlKey = new XmlKeyedSection.ActiveThemev7();
            // Checked makes this theme the active one. Unchecked resets the setting to no theme
            // named "Default", but only when this theme was the active one.
            if (checkMakeActive.Checked)
            {
                activeXmlKey.Themev7Id = editThemev7.Id.Value;
                activeXmlKey.Themev7Name = editThemev7.Name;
                activeXmlKey.SaveSettings();
            }
            else
            {
                // Leaves the setting untouched when some other theme is active.
                if (activeXmlKey.Themev7Id == editThemev7.Id.Value)
                {
                    activeXmlKey.Themev7Id = null;
                    activeXmlKey.Themev7Name = "Default";
                    activeXmlKey.SaveSettings();

                    editThemev7 = new UIThemev7();
                }
            }

            // Removes the session's stored CSS link, theme id and logo location so that the values
            // from before this save are not reused.
            Session.Remove(WebSessionKeys.WebSession_ThemeCssLink);
            Session.Remove(WebSessionKeys.WebSession_ThemeId);
            Session.Remove(WebSessionKeys.WebSession_ThemeLogoImageLocation);

            // Response.Redirect ends the request, so nothing after this line runs.
            Response.Redirect("~/Admin/AdminThemesv7.aspx");
        }
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminThemesv7.aspx");
        }

        /// <summary>
        /// Returns a delegate that matches a member by Guid; used with List.Find for lookups by
        /// user id.
        /// </summary>
        private static Predicate<Themev7Member> FindByIdPredicate(Guid id)
        {
            return delegate(Themev7Member member)
            {
                return member.Id == id;
            };
        }

        /// <summary>
        /// Called before the redirect in OnLoad when the theme cannot be loaded; this page has no
        /// session parameters of its own to clear.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
