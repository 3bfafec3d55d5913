/*
 * Base page for the content views: it checks the login during init and sends unauthenticated users
 * to the login page, forces a detour to the account security page while the session flags MFA
 * setup as required, and marks the login session as no longer processing on unload. The page theme
 * is resolved from the session, the user's own theme or the active theme, and Render turns it into
 * a CSS link and a logo for the master page. Most members are write-only properties that forward
 * to controls on the master page, cast to the Master type. Ajax requests are routed by type name
 * to the Filter, Sort or LineItems controls, and all other requests go to the base page.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentPager;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.Security;
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Base
{
	/// <summary>
	/// Most members cast Page.Master to Master without checking it, so a page with no master throws
	/// a NullReferenceException and a page with a different master type throws an
	/// InvalidCastException; only the Add*, SetInitialContentPageNumber and LogAndShowException
	/// methods check first.
	/// </summary>
	public class ViewBase: MaterialDesignPage, IViewBase
	{
		/// <summary>
		/// Both values are read by VerifyLogin inside OnInit, so a derived page must set them
		/// before ViewBase.OnInit runs, or they have no effect on the login check.
		/// </summary>
		public bool                                               RequireAdmin;
		public Nullable<AdminPermission.PermissionType> AdminPermission = null;



		/// <summary>
		/// Static, so it is shared by every page in the application; OnInit copies it onto the
		/// master's ContentContainer.
		/// </summary>
		public static string CssVersion = "202511201330";
		/// <summary>
		/// Calls Authentication on every access and caches nothing here, so ThemeId, which reads it
		/// twice, makes two calls.
		/// </summary>
		public Nullable<Guid> AuthenticatedUser_Id
		{
			get { return Security.Authentication.GetAuthenticatedUser_Id(HttpContext.Current); }
		}

		public string AuthenticatedUser_DomainUserName
		{
			get
			{
				// Returns null when the key is absent instead of casting a missing value.
				return Session[WebSessionKeys.WebSession_AuthenticatedUser_DomainUsername_string] == null
					? null
					: (string)HttpContext.Current.Session[WebSessionKeys.WebSession_AuthenticatedUser_DomainUsername_string];
			}
		}

		public string AuthenticatedUser_IpAddress
		{
			get
			{
				return Session[WebSessionKeys.WebSession_IpAddress_string]== null
					? null
					: (string)HttpContext.Current.Session[WebSessionKeys.WebSession_IpAddress_string];
			}
		}

		public string SessionId
		{
			get
			{
				return Session.SessionID;
			}
		}

		LoginSession _loginSession { get; set; }

		/// <summary>
		/// Fallback source for ContentLocation when no value was set explicitly; it stays null
		/// unless something assigns it.
		/// </summary>
		public NameValueCollection _formData { get; set; }

		public Nullable<Guid> ThemeId
		{
			get
			{
				// Resolution order: a Guid already in the session wins; otherwise an authenticated
				// user's own UIThemev7 membership is loaded and stored in the session; otherwise
				// the active theme is used. An anonymous user gets null.
				Nullable<Guid> res = null;
				if (Session[WebSessionKeys.WebSession_ThemeId] == null)
				{
					if (AuthenticatedUser_Id != null)
					{
						User u = new User();
						// Short-circuit evaluation means HasData is checked only after the user
						// record loaded.
						if (u.LoadByPrimaryKey(AuthenticatedUser_Id.Value) && u.UIThemev7Member.es.HasData)
						{
							res = u.UIThemev7Member.UIThemev7Id.Value;
							Session.Add(WebSessionKeys.WebSession_ThemeId, res);
						}
						else
						{
							// This fallback is not stored in the session, so it is looked up again
							// on every access until the user has a theme of their own.
							ActiveThemev7 atv7 = new ActiveThemev7();
							if (atv7.Themev7Id != null)
							{
								res = atv7.Themev7Id.Value;
							}
						}
					}
				}
				else
				{
					res = (Guid)Session[WebSessionKeys.WebSession_ThemeId];
				}
				return res;
			}
		}

		public HtmlLink ThemeCssLink
		{
			get
			{
				// A cached link in the session is reused; otherwise each access builds a new
				// HtmlLink from ThemeId and does not store it in the session.
				HtmlLink l = null;
				if (Session[WebSessionKeys.WebSession_ThemeCssLink] == null)
				{
					if (ThemeId != null)
					{
						l = UIThemev7.CreateCssLink(ThemeId.Value);
					}
				}
				else
				{
					l = (HtmlLink)Session[WebSessionKeys.WebSession_ThemeCssLink];
				}
				return l;
			}
		}

		public string ThemeLogoImageLocation
		{
			get
			{
				// Loads the theme record on every access and returns the location of its
				// "GeneralLogo" image; the result is null when there is no theme id or the record
				// fails to load.
				string result = null;
				if (ThemeId != null)
				{
					UIThemev7 t = new UIThemev7();
					if (t.LoadByPrimaryKey(ThemeId.Value))
					{
						result = t.GetImage("GeneralLogo", Context);
					}
				}
				return result;
			}
		}

		//-------------------
		protected override void OnInit(EventArgs e)
		{
			// The base init runs first, so controls exist before the login check and before the
			// master's ContentContainer receives the CSS version.
			base.OnInit(e);
			_loginSession = new LoginSession();
			// The login check uses RequireAdmin and AdminPermission as they stand at this point.
			if (!VerifyLogin())
			{
				Authentication.RedirectToLogin();
			}

			// let the master know what version of css to load
			if (Master != null)
			{
				((Master)Master).ContentContainer.CssVersion = CssVersion;
			}
		}
		//----------------------
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Sets up the automatic logout timer on each load, before the MFA gate below can
			// redirect.
			Utility.Common.SetupAutomaticLogoutTimer(this);

			if (HttpContext.Current.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] != null &&
				(bool)HttpContext.Current.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] == true)
			{
				// The app-relative path is matched only by its ending, so any AccountSecurity.aspx
				// is let through; that exemption is what stops the redirect from looping back on
				// itself.
				string path = HttpContext.Current.Request.AppRelativeCurrentExecutionFilePath;

				// allow the user to go to the AccountSecurity page to set up MFA, regardless of where they're trying to go
				if (!path.EndsWith("AccountSecurity.aspx", StringComparison.OrdinalIgnoreCase))
				{
					// otherwise, redirect them to the AccountSecurity page to force them to set it up
					HttpContext.Current.Response.Redirect("~/User/AccountSecurity.aspx", endResponse: true);
				}
			}
		}
		//------------------------
		protected override void OnUnload(EventArgs e)
		{
			base.OnUnload(e);
			// Runs after the base unload, at the very end of the page life cycle.
			Authentication.SetLoginSessionIsNotProcessingPage();
		}
		//-------------------------------

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// option to show the paging options only if there are enough items
			if(Master != null)
			{
				Master master = (Master)Master;

				// see GetMaxRows in FileListing.aspx
				if (master.InfoBar.TotalFolders + master.InfoBar.TotalFiles > 48)
				{
					master.ContentPager.Show();
				}
			}


		}

		//------------------

		protected override void Render(HtmlTextWriter writer)
		{
			// Runs just before output, so the link added to the head reflects the final theme;
			// this needs a server-side head element, because Page.Header is used without a check.
			// Both theme properties are evaluated twice here, once for the test and once for use.
			if (ThemeCssLink != null)
			{
				Page.Header.Controls.Add(ThemeCssLink);
			}
			if (!String.IsNullOrEmpty(ThemeLogoImageLocation))
			{
				((Master)Master).NavDrawer.ImageLocation = ThemeLogoImageLocation;
			}

			base.Render(writer);
		}

		//------------------------
		public bool VerifyLogin()
		{
			// Passes the current user id, session, request and admin requirements to the shared
			// check and returns its verdict.
			return Utility.Common.VerifyLogin(AuthenticatedUser_Id, Context.Session, Context.Request, RequireAdmin, AdminPermission);
		}
		//-------------------------------
		public MaterialDesignPage GetPage()
		{
			return this;
		}
		//-------------------------
		public void AddControlToContent(Control control)
		{
			// Unlike the property setters, this quietly does nothing when there is no Master or no
			// content container.
			Master master = Page.Master as Master;
			if (master == null)
			{
				return;
			}
			ContentContainer cc = master.ContentContainer;
			if (cc != null) cc.AddContent(control);
		}

		//-------------------------
		public void AddScriptToContent(string script, string scriptId = null)
		{
			Master master = Page.Master as Master;
			if(master == null)
			{
				return;
			}
			ContentContainer cc = master.ContentContainer;
			// The script text is wrapped in a control by HtmlHelper, with an optional id, and
			// placed inside the main content area.
			if (cc != null) cc.AddContent(HtmlHelper.GetScriptAsControl(script, scriptId));
		}

		//--------------------
		public void AddPostScript(string script, string scriptId = null)
		{
			Master master = Page.Master as Master;
			if (master == null)
			{
				return;
			}
			// Uses the master's separate post-script container, not the content container used by
			// AddScriptToContent.
			HtmlGenericControl psc = master.PostScriptContainer;
			if (psc != null) psc.Controls.Add(HtmlHelper.GetScriptAsControl(script, scriptId));

		}

		//----------------------------

		public void SetInitialContentPageNumber(int pageNumber)
		{
			Master master = Page.Master as Master;
			if(master == null)
			{
				return;
			}
			ContentPager cp = master.ContentPager;
			// Only records the starting page on the pager; it is silently skipped without a master
			// or pager.
			if (cp != null) cp.InitialPageNumber = pageNumber;
		}

		//-----------------------------

		public void AddContentCardCollectionToContent(IContentCardCollection contentCardCollection)
		{
			ContentCardCollectionDataSource ds;
			// The `is` tests are false for null, so a null argument falls through to the explicit
			// null check. Any other implementation of the interface throws. Both known types end
			// by updating the InfoBar filter and sort bubbles from their data source.
			if(contentCardCollection is ContentCardCollection)
			{
				ContentCardCollection boundContentCardCollection = (ContentCardCollection)contentCardCollection;
				AddControlToContent(boundContentCardCollection);
				ds = boundContentCardCollection.DataSource;
			}
			else if (contentCardCollection is ContentCardTable)
			{
				ContentCardTable contentCardTable = (ContentCardTable)contentCardCollection;
				AddControlToContent(contentCardTable);
				ds = contentCardTable.Data.DataSource;
			}
			else if(contentCardCollection == null)
			{
				throw new Exception("contentCardCollection cannot be null");
			}
			else
			{
				throw new Exception("Unaccounted-for type " + contentCardCollection.GetType().ToString());
			}

			InfoBar_SetFilterOrSortAppliedByDataSource(ds);
		}

		/// <summary>
		/// Same as the ContentCardTable branch above, for callers that already hold the concrete
		/// type.
		/// </summary>
		public void AddContentCardTableToContent(ContentCardTable contentCardTable)
		{
			AddControlToContent(contentCardTable);
			InfoBar_SetFilterOrSortAppliedByDataSource(contentCardTable.Data.DataSource);

		}

		/// <summary>
		/// Forwards to the master's handler, which logs the exception and shows it on the page.
		/// </summary>
		public void LogAndShowException(Exception ex)
		{
			// Without a master there is nowhere to show the error, so it is only logged.
			if (Master == null)
			{
				// make a best effort
				Utility.Utility.LogException(ex);
			}
			else
			{
				((Master)Master).LogAndShowException(ex);
			}
		}

		public HttpSessionState GetSessionState()
		{
			return Context.Session;
		}

		/// <summary>
		/// Throws when the page has no Master, because of the unchecked cast.
		/// </summary>
		public void InfoBar_SetCommonOptions()
		{
			((Master)Master).SetCommonInfoBarOptions();
		}

		private void InfoBar_SetFilterOrSortAppliedByDataSource(ContentCardCollectionDataSource dataSource)
		{
			// A data source that implements neither interface, or a null one, hides both bubbles
			// because both flags end up false.
			IFilterableDataSource fds = dataSource as IFilterableDataSource;
			ISortableDataSource sds = dataSource as ISortableDataSource;

			bool filterApplied = fds != null && fds.IsFilterApplied;
			bool sortApplied = sds != null && sds.IsSortApplied;

			Master master = (Master)Master;
			master.InfoBar.Filter_BubbleIsVisible = filterApplied;
			// put something in the content so that if the user toggles invert, it will change the displayed color
			master.InfoBar.Filter_BubbleContent = "!";

			master.InfoBar.Sort_BubbleIsVisible = sortApplied;
			master.InfoBar.Sort_BubbleContent = "!";
		}

		public Nullable<GridColumn.TypeOfGrid> ContentLocation
		{
			get 
			{ 
				// A value set through the setter takes priority; otherwise the location is parsed
				// from _formData.
				if (_contentLocation != null)
				{
					return _contentLocation.Value;
				}
				
				return  KeyValueUtility.GetContentLocationFromCollection(_formData);
				
			}
			set
			{
				_contentLocation = value;
				// Search values never reach the session key, so it keeps the last non-search grid
				// type.
				if (value != GridColumn.TypeOfGrid.Search)
				{
					Session.Add(WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType, value);
				}

				// The hidden field "__ccContentLocation" is reused if it is found anywhere in the
				// form; otherwise it is created. Either way it carries the value as text, for
				// example "Search".
				HtmlInputHidden contentLocation = (HtmlInputHidden)Utility.Utility.FindControlRecursive(Master.Page.Form, "__ccContentLocation");

				if (contentLocation == null)
				{
					contentLocation = new HtmlInputHidden();
					contentLocation.ID = "__ccContentLocation";
				}

				// For a null value, Nullable's ToString gives an empty string, so the field is
				// cleared rather than failing here.
				contentLocation.Value = value.ToString();

				Master.Page.Form.Controls.Add(contentLocation);


				if (Master != null)
				{
					((Master)Master).ActionDrawer.MenuKey = value.ToString();
				}

			}
		}

		private Nullable<GridColumn.TypeOfGrid> _contentLocation;

		public ContentModeType? ContentContainer_DefaultContentMode
		{
			get;
			set;
		}

		public ContentModeType? ContentContainer_ForcedContentMode
		{
			get;
			set;
		}

		/// <summary>
		/// Here and below, write-only pass-throughs forward each value straight to a control on the
		/// master page, with nothing kept on this page. They throw when there is no Master, so they
		/// can only be set once the master's controls exist.
		/// </summary>
		public ContentModeType ContentContainer_ContentMode
		{
			set { ((Master)Master).ContentContainer.ContentMode = value; }
		}

		public string ContentContainer_CustomThemeCssPath
		{
			set { ((Master)Master).ContentContainer.CustomThemeCssPath = value; }
		}

		public bool ContentContainer_RefreshContentOnBrowserBackButton
		{
			set { ((Master)Master).ContentContainer.RefreshContentOnBrowserBackButton = value; }
		}

		public bool Toolbar_EnableSearch
		{
			set { ((Master)Master).ToolBar.EnableSearch = value; }
		}

		public string Toolbar_Title
		{
			set { ((Master)Master).ToolBar.SetTitle(value); }
		}

		public int Infobar_TotalFiles
		{
			set { ((Master)Master).InfoBar.TotalFiles = value; }
		}

		public int Infobar_TotalFolders
		{
			set { ((Master)Master).InfoBar.TotalFolders = value; }
		}

		public bool Infobar_EnablePrimaryInfo
		{
			set { ((Master)Master).InfoBar.EnablePrimaryInfo = value; }
		}

		public int Infobar_PrimaryInfoVersion
		{
			set { ((Master)Master).InfoBar.PrimaryInfoVersion = value; }
		}

		public bool Infobar_EnableFilter
		{
			set { ((Master)Master).InfoBar.EnableFilter = value; }
		}

		public string Infobar_Filter_OnClick
		{
			set { ((Master)Master).InfoBar.Filter_OnClick = value; }
		}

		public bool Infobar_EnableSort
		{
			set { ((Master)Master).InfoBar.EnableSort = value; }
		}

		public string Infobar_Sort_OnClick
		{
			set { ((Master)Master).InfoBar.Sort_OnClick = value; }
		}

		public bool Infobar_EnableCopy
		{
			set { ((Master)Master).InfoBar.EnableCopy = value; }
		}

		public string Infobar_Copy_OnClick
		{
			set { ((Master)Master).InfoBar.Copy_OnClick = value; }
		}

		public bool Infobar_EnableCut
		{
			set { ((Master)Master).InfoBar.EnableCut = value; }
		}

		public string Infobar_Cut_OnClick
		{
			set { ((Master)Master).InfoBar.Cut_OnClick = value; }
		}

		public bool Infobar_EnablePaste
		{
			set { ((Master)Master).InfoBar.EnablePaste = value; }
		}

		public string Infobar_Paste_OnClick
		{
			set { ((Master)Master).InfoBar.Paste_OnClick = value; }
		}

		public bool Infobar_EnableSelectAllNone
		{
			set { ((Master)Master).InfoBar.EnableSelectAllNone = value; }
		}

		public string Infobar_ItemName
		{
			set { ((Master)Master).InfoBar.ItemName = value; }
		}

		public bool Infobar_EnablePrevNext
		{
			set { ((Master)Master).InfoBar.EnablePrevNext = value; }
		}

		public string Infobar_Previous_OnClick
		{
			set { ((Master)Master).InfoBar.Previous_OnClick = value; }
		}

		public string Infobar_Next_OnClick
		{
			set { ((Master)Master).InfoBar.Next_OnClick = value; }
		}

		public int? Infobar_PrevNextCurrent
		{
			set { ((Master)Master).InfoBar.PrevNextCurrent = value; }
		}

		public int? Infobar_PrevNextTotal
		{
			set { ((Master)Master).InfoBar.PrevNextTotal = value; }
		}

		public bool Infobar_EnableChangeView
		{
			set { ((Master)Master).InfoBar.EnableChangeView = value; }
		}

		public bool Infobar_EnableExportResults
		{
			set { ((Master)Master).InfoBar.EnableExportResults = value; }
		}

		public bool Infobar_EnableDownload
		{
			set { ((Master)Master).InfoBar.EnableDownload = value; }
		}

		public bool Infobar_EnableAdmin
		{
			set { ((Master)Master).InfoBar.EnableAdmin = value; }
		}

		public string Infobar_AdminTitle
		{
			set { ((Master)Master).InfoBar.AdminTitle = value; }
		}

		public string Infobar_Admin_OnClick
		{
			set { ((Master)Master).InfoBar.Admin_OnClick = value; }
		}

		public bool Infobar_EnableReview
		{
			set { ((Master)Master).InfoBar.EnableReview = value; }
		}

		public string Infobar_ReviewTitle
		{
			set { ((Master)Master).InfoBar.ReviewTitle = value; }
		}

		public string Infobar_Review_OnClick
		{
			set { ((Master)Master).InfoBar.Review_OnClick = value; }
		}

		public bool Infobar_EnableHistory
		{
			set { ((Master)Master).InfoBar.EnableHistory = value; }
		}

		public string Infobar_HistoryTitle
		{
			set { ((Master)Master).InfoBar.HistoryTitle = value; }
		}

		public string Infobar_History_OnClick
		{
			set { ((Master)Master).InfoBar.History_OnClick = value; }
		}

		public bool Infobar_EnableChangePacket
		{
			set { ((Master)Master).InfoBar.EnableChangePacket = value; }
		}

		public string Infobar_ChangePacket_OnClick
		{
			set { ((Master)Master).InfoBar.ChangePacket_OnClick = value; }
		}

		public bool Infobar_EnableApproveReject
		{
			set { ((Master)Master).InfoBar.EnableApproveReject = value; }
		}

		public string Infobar_Approve_OnClick
		{
			set { ((Master)Master).InfoBar.Approve_OnClick = value; }
		}

		public string Infobar_Reject_OnClick
		{
			set { ((Master)Master).InfoBar.Reject_OnClick = value; }
		}

		public string Infobar_Approve_Text
		{
			set { ((Master)Master).InfoBar.Approve_Text = value; }
		}

		public string Infobar_Approve_Icon
		{
			set { ((Master)Master).InfoBar.Approve_Icon = value; }
		}

		public string Infobar_Reject_Text
		{
			set { ((Master)Master).InfoBar.Reject_Text = value; }
		}

		public string Infobar_Reject_Icon
		{
			set { ((Master)Master).InfoBar.Reject_Icon = value; }
		}

		public bool Infobar_EnableSignaturesAwaiting
		{
			set { ((Master)Master).InfoBar.EnableSignaturesAwaiting = value; }
		}

		public string Infobar_SignaturesAwaitingTitle
		{
			set { ((Master)Master).InfoBar.SignaturesAwaitingTitle = value; }
		}
		public string Infobar_SignaturesAwaiting_OnClick
		{
			set { ((Master)Master).InfoBar.SignaturesAwaiting_OnClick = value; }
		}

		public string Infobar_LeftSideText
		{
			set { ((Master)Master).InfoBar.LeftSideText = value; }
		}

		/// <summary>
		/// Sets the same LeftSideText as Infobar_LeftSideText and also turns on selectability.
		/// Nothing here turns that flag off, so a later plain Infobar_LeftSideText keeps the text
		/// selectable.
		/// </summary>
		public string Infobar_SelectableLeftSideText
		{
			set
			{
				((Master)Master).InfoBar.LeftSideText = value;
				((Master)Master).InfoBar.LeftSideTextIsSelectable = true;
			}
		}
		public string Infobar_RightSideText
		{
			set { ((Master)Master).InfoBar.RightSideText = value; }
		}

		public bool ActionDrawer_ShowHandleOnLoad
		{
			set { ((Master)Master).ActionDrawer.ShowHandleOnLoad = value; }
		}

		public PagerMode ContentPager_Mode
		{
			set { ((Master)Master).ContentPager.Mode = value; }
		}

		/// <summary>
		/// Supplies the logger the base page uses for exceptions.
		/// </summary>
		public override Action<Exception> GetExceptionLoggingAction()
		{
			return Utility.Utility.LogException;
		}

		/// <summary>
		/// App-relative path handed to the base page as its login page.
		/// </summary>
		public override string GetLoginPageRelativeLocation()
		{
			return "~/Login.aspx";
		}

		public override string Ajax_GetContent(NameValueCollection formData, string targetTypeOptional, Action<Exception> exceptionLoggingAction, string loginPageRelativeLocation)
		{
			// The target is matched against full type names. A matching control is built from the
			// posted form data and called with a null target, so it renders its own content. A
			// null or unknown target falls through to the base handler.
			if (targetTypeOptional == typeof(ContentCentral.WebUI.MaterialDesign.Controls.Filter).FullName)
			{
				ContentCentral.WebUI.MaterialDesign.Controls.Filter filter = new ContentCentral.WebUI.MaterialDesign.Controls.Filter(formData);
				return filter.Ajax_GetContent(formData, null, exceptionLoggingAction, loginPageRelativeLocation);
			}
			else if (targetTypeOptional == typeof(ContentCentral.WebUI.MaterialDesign.Controls.Sort).FullName)
			{
				ContentCentral.WebUI.MaterialDesign.Controls.Sort filter = new ContentCentral.WebUI.MaterialDesign.Controls.Sort(formData);
				return filter.Ajax_GetContent(formData, null, exceptionLoggingAction, loginPageRelativeLocation);
			}
			else if (targetTypeOptional == typeof(ContentCentral.WebUI.MaterialDesign.Controls.LineItems).FullName)
			{
				ContentCentral.WebUI.MaterialDesign.Controls.LineItems lineItems = new ContentCentral.WebUI.MaterialDesign.Controls.LineItems(formData);
				return lineItems.Ajax_GetContent(formData, null, exceptionLoggingAction, loginPageRelativeLocation);
			}

			return base.Ajax_GetContent(formData, targetTypeOptional, exceptionLoggingAction, loginPageRelativeLocation);
		}

	}
}
