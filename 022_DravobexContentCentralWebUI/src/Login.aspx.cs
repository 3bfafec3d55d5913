/*
 * Runs the sign-in page. Every load applies theme styling and shows a notice based on the legacy
 * license status. The first display also fills the domain list, restores the remembered domain and
 * user name from cookies, and may sign the user in directly from a persistent remember-login
 * cookie. The button click re-checks the license through a separate gate and authenticates the
 * typed credentials against the chosen domain. It then handles the "Login As" case, starts
 * multi-factor sign-in when the user has it enabled and may issue a new remember-login cookie
 * before handing the user to the authentication helper. The license status stored by OnLoad is
 * read again by the click handler, so OnLoad must run first, which the page lifecycle ensures.
 */
using System;
using System.Linq;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Utility = Dravobex.ContentCentral.WebUI.Base.Utility.Utility;
using myUtil = Dravobex.ContentCentral.WebUI.Base.Utility.Utility;

namespace Dravobex.ContentCentral.WebUI
{
	public class Login : BasePage
    {
        /// <summary>
        /// Legacy license status set in OnLoad on every request, first display and postback alike;
        /// the click handler uses it to decide whether a sign-in attempt goes ahead.
        /// </summary>
        LegacyLicenseStatus _licenseStatus;
        int _numLicensedUsers;
        /// <summary>
        /// Settings consulted for remembering user names, for the persistent-login checkbox and for
        /// whether multi-factor authentication is required.
        /// </summary>
        XmlKeyedSection.LoginLogoutSettings LoginLogoutSettings = new XmlKeyedSection.LoginLogoutSettings();

        protected HtmlGenericControl body;
        protected HtmlForm Form1;
        protected HtmlGenericControl divIsland;
        protected HtmlTable tableInputs;
        protected HtmlTableRow trDomain;
        protected Label Label3;
        protected HtmlTableCell tdDropDomains;
        protected DropDownList dropDomains;
        protected Label Label1;
        protected HtmlTableCell tdTextUser;
        protected TextBox textUser;
        protected Label Label2;
        protected HtmlTableCell tdTextPass;
        protected TextBox textPass;
        protected CheckBox checkRememberLogin;
        protected Infragistics.WebUI.WebDataInput.WebImageButton igwibLogin;
        protected HtmlTableRow trLicense;
        protected Label labelLicense;
        protected HtmlTableRow trError;
        protected RegularExpressionValidator RegularExpressionValidatorUserName;
        protected RequiredFieldValidator RequiredFieldValidatorUserName;
        protected Label labelError;
        protected HtmlGenericControl divFooter;
        protected Localize Localize1;
        protected HtmlGenericControl lineSeparator;
        protected HtmlGenericControl lblCopyright;
        protected HtmlGenericControl lblCCversion;
        protected HtmlInputHidden textActualUser;
        protected HtmlInputHidden textRedirectUrl;

        /// <summary>
        /// Runs base initialization first, then lets the page helper redirect mobile browsers to
        /// "~/Mobile" before any sign-in UI is built.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            BusinessObjects.Web.PageHelper.DetectAndRedirectMobile("~/Mobile");
        }

		/// <summary>
		/// Everything outside the !IsPostBack block (title, theme, validators, focus, license text)
		/// is rebuilt on every request. The domain list, cookie handling and automatic sign-in
		/// happen only on first display.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            Page.Title = "Content Central " + GetLocalResourceObject("SR_Title");

			SetThemeProperties();

            // Prevent the login page from being shown in a frame
			myUtil.ClientScripts.FrameScripts.BreakContentCentralFrames(this);

            //Set the Regular Expression Validator and Regular Expression error message
			RegularExpressionValidatorUserName.ValidationExpression = BusinessObjects.User.regxUserName;
            // The line break lets this message stack with other validator messages.
            RegularExpressionValidatorUserName.ErrorMessage = BusinessObjects.User.regxUserNameAllowedText + "<br />";
            // Trimming before the focus check means a user name of only spaces counts as empty, so
            // focus stays on the user name box.
            textUser.Text = textUser.Text.Trim();
            if (IsPostBack && textUser.Text.Length > 0)
                textPass.Focus();
            else
                textUser.Focus();

            //License INFO
            labelLicense.Text = "";
            // A fresh UserLicense is built per request and its status copied into the field that
            // igwibLogin_Click reads.
            UserLicense userLicense = new UserLicense();
            _licenseStatus = userLicense.LicenseStatus;
            _numLicensedUsers = userLicense.NumberOfUsers;
            // Each non-licensed status writes a message and Licensed hides the license row. Eval
            // and any unlisted status fall to default, which writes text only for Eval.
            switch (_licenseStatus)
            {
                case LegacyLicenseStatus.EvalExpired:
                    labelLicense.Text = GetLocalResourceObject("SR_EvalExpiredRequestExtension").ToString()
                        + "<br />" + String.Format(GetLocalResourceObject("SR_EvalExpiredRequestExtension2").ToString(), "<a class=\"license\" href=\"http://www.docvendor.example/products/content-central/extend-evaluation/\" target=\"dravobexWeb\">", "</a>");
                    break;
                case LegacyLicenseStatus.EvalInvalid:
                    labelLicense.Text = GetLocalResourceObject("SR_UnknownLicenseError").ToString()
                        + "<br />" + GetLocalResourceObject("SR_ContactAdmin").ToString();
                    break;
                case LegacyLicenseStatus.Expired:
                    // Relies on ExpirationDate having a value for an expired license, since Value
                    // throws InvalidOperationException on a null date.
                    labelLicense.Text = String.Format(GetLocalResourceObject("SR_LicenseExpired").ToString(), userLicense.ExpirationDate.Value.ToShortDateString())
                        + "<br />" + GetLocalResourceObject("SR_ContactAdmin").ToString();
                    break;
                case LegacyLicenseStatus.Invalid:
                    labelLicense.Text = GetLocalResourceObject("SR_UnknownLicenseError").ToString()
                        + "<br />" + GetLocalResourceObject("SR_ContactAdmin").ToString();
                    break;
                case LegacyLicenseStatus.Licensed:
                    trLicense.Visible = false;
                    break;
                case LegacyLicenseStatus.Eval:
                default:
                    if (userLicense.LicenseStatus == LegacyLicenseStatus.Eval)
                    {
                        // DaysLeft is passed as the first format argument of the localized text,
                        // and a line break is appended after it.
                        labelLicense.Text = String.Format(GetLocalResourceObject("SR_EvalDaysLeft").ToString() + "<br />", userLicense.DaysLeft);

                        // At three days or fewer the extension-request link is appended; for
                        // example, DaysLeft 3 adds it and 4 does not.
                        if (userLicense.DaysLeft <= 3)
                            labelLicense.Text += String.Format(GetLocalResourceObject("SR_RequestExtension").ToString(), "<a class=\"license\" href=\"http://www.docvendor.example/products/content-central/extend-evaluation/\" target=\"dravobexWeb\">", "</a>");
                    }
                    break;
            }

            if (!IsPostBack)
            {
                // Outside the Enterprise edition, each enabled domain with active users is listed,
                // with its FQDN as text and its id as 32 hex digits without hyphens ("N" format)
                // as value.
                if (userLicense.Edition != ContentCentralEdition.Enterprise)
                {
                    ActiveDirectoryDomainCollection col = new ActiveDirectoryDomainCollection();
                    col.LoadEnabledWithActiveUsers();
                    foreach (ActiveDirectoryDomain item in col)
                        dropDomains.Items.Add(new ListItem(item.Fqdn, item.Id.Value.ToString("N")));
                }

                // The "none" entry has an empty value and is put first only when local active
                // users exist; the click handler reads an empty value as signing in without a
                // domain.
                int localUserCount = BusinessObjects.User.TotalLocalActiveUserCount();
                if (localUserCount > 0)
                    dropDomains.Items.Insert(0, new ListItem(GetLocalResourceObject("SR_None").ToString(), ""));

                dropDomains.SelectedIndex = 0;

                // With fewer than two entries there is nothing to choose, so the row is hidden;
                // this also changes the default island image chosen in SetThemeProperties.
                if (dropDomains.Items.Count < 2)
                	trDomain.Visible = false;
                if (userLicense.Edition != ContentCentralEdition.Enterprise)
                {
                    // The LoginDomain cookie holds a domain item value, that is, the "N"-formatted
                    // id or the empty "none" value.
                    HttpCookie cookieDomain = Request.Cookies["LoginDomain"];
                    if (cookieDomain != null)
                    {
                        // Verify that the domain we're selecting from the cookie still exists
                        try { dropDomains.SelectedValue = cookieDomain.Value; }
                        catch { dropDomains.SelectedIndex = 0; }
                    }
                }

                // With remembering on, a LoginUserName cookie pre-fills the box and moves focus to
                // the password; with it off, the else branch removes that cookie.
                if (LoginLogoutSettings.RememberUserName)
                {
                    HttpCookie cookieUserName = Request.Cookies["LoginUserName"];
                    if (cookieUserName != null)
                    {
                        textUser.Text = cookieUserName.Value;
                        textPass.Focus();
                    }
                }
                else
                {
                    HttpCookie cookieUserName = new HttpCookie("LoginUserName");
                    cookieUserName.HttpOnly = true;
                    cookieUserName.SetSameSiteLax();
                    // An expiry one day in the past makes the browser delete any stored
                    // LoginUserName cookie.
                    cookieUserName.Expires = DateTime.Now.AddDays(-1);
                    Response.Cookies.Add(cookieUserName);
                }
                // The click handler also checks this setting, so the checkbox alone cannot create
                // a persistent login.
                checkRememberLogin.Visible = LoginLogoutSettings.AllowRemeberUserNameAndPassword;

                lblCCversion.InnerHtml = "v" + TheSystem.GetVersion(3).ToString();
				lblCopyright.InnerHtml = TheSystem.CopyrightHtml;

                #region AutoLogin Handling
                //////////Check to see if we can automatically log the user in.
                if (LoginLogoutSettings.AllowRemeberUserNameAndPassword)
                {
                    // The cookie value holds user id, series and token as "N"-formatted GUIDs
                    // separated by spaces, the same format written below and in the click handler.
                    HttpCookie cookieUserNameAndPassword = Request.Cookies["LoginUserNameAndPassword"];
                    if (cookieUserNameAndPassword != null)
                    {
                        Guid userId, series, token;
                        RememberLogin.SplitRememberLoginCookieValue(cookieUserNameAndPassword.Value, out userId, out series, out token);
                        
                        RememberLogin objRememberLogin = new RememberLogin();
                        // A match on all three values means the cookie is current. The record is
                        // replaced by a new one with the same user and series, and that record's
                        // Token, read back after Save, goes into the cookie, so each token is used
                        // once.
                        if (objRememberLogin.LoadCustom(userId, series, token))
                        {
                            //We found the login record.  Mark it as Deleted.
                            objRememberLogin.MarkAsDeleted();
                            objRememberLogin.Save();
                            
                            //Create a new RememberLogin for this user with the same series
                            objRememberLogin = new RememberLogin();
                            objRememberLogin.AddNew();
                            objRememberLogin.UserId = userId;
                            objRememberLogin.Series = series;
                            objRememberLogin.Save();

                            //Update the cookie
                            cookieUserNameAndPassword = new HttpCookie("LoginUserNameAndPassword");
                            cookieUserNameAndPassword.HttpOnly = true;
                            cookieUserNameAndPassword.SetSameSiteLax();
                            // Each automatic sign-in pushes the cookie's expiry 365 days ahead
                            // again.
                            cookieUserNameAndPassword.Expires = DateTime.Now.AddDays(365);
                            cookieUserNameAndPassword.Value = objRememberLogin.UserId.Value.ToString("N")
                                + " " + objRememberLogin.Series.Value.ToString("N")
                                + " " + objRememberLogin.Token.Value.ToString("N");
                            Response.Cookies.Add(cookieUserNameAndPassword);
                            
                            //Create a user
                            User objUser = new User();
                            objUser.LoadByPrimaryKey(userId);
                            
                            //Store some session settings
                            Session[Base.WebSessionKeys.WebSession_KeepLoggedIn_bool] = true;
                            // The session is marked as not password-verified because this sign-in
                            // came from the cookie rather than a typed password.
                            Session[Base.WebSessionKeys.WebSession_PasswordVerified_bool] = false;
                            
                            //Log the user in, without checking the password
                            Dravobex.ContentCentral.WebUI.Security.Authentication.LoginUser(objUser
                                , false //RedirectToBaseURL
                                , true //retainOriginalUserInfo
                                , true //ConsiderPasswordAlreadyVerified
                                , textRedirectUrl.Value
                                , false); //ForceTargetURL = false - We don't need it here
                        }
                        else
                        {
                            objRememberLogin = new RememberLogin();
                            // A record matching user and series but not token means the presented
                            // token is no longer current; in that case all of that user's
                            // remember-login records are deleted, ending every persistent login
                            // they have.
                            if (objRememberLogin.LoadCustom(userId, series))
                            {
                                //Someone copied the cookie information.
                                //Delete the associated records.
                                RememberLoginCollection objRememberLogins = new RememberLoginCollection();
                                objRememberLogins.LoadCustom(userId);
                                objRememberLogins.MarkAllAsDeleted();
                                objRememberLogins.Save();
                            }
                        }
                    }
                }
                #endregion
            }
            // Applied again because trDomain may have been hidden in the first-display block,
            // which changes the default island background image.
            SetThemeProperties();
		}

		/// <summary>
		/// Builds inline styles for the body, the island panel and the input table. If no theme
		/// loads, built-in defaults stay: an 800x480 island whose image depends on whether the
		/// domain row shows. Otherwise the theme's settings replace them, and input widths are then
		/// set by UI culture.
		/// </summary>
		protected void SetThemeProperties()
		{
			string background_body_style = "margin:0px;overflow:hidden;text-align:center;background-color:#c9c7b7;background-image:url('./images/login_body_bg.gif');background-repeat:repeat-x";
			string island_path = "./images/login_bg.jpg";
			if (trDomain.Visible)
				island_path = "./images/login_domain_bg.jpg";

			string background_island_style = "text-align:left;margin:auto;width:" + "800" + "px;height:" + "480" + "px;background-image:url('" + island_path + "');background-repeat:no-repeat";
			string inputs_style = "position:relative;left:112px;top:321px";

			UITheme theme = new UITheme();
			 
			//Create a reference to the active theme
			XmlKeyedSection.ActiveTheme activeTheme = new XmlKeyedSection.ActiveTheme();
			// The configured ThemeId must parse as a GUID, because the Guid constructor throws
			// FormatException otherwise.
			Guid activeThemeId = new Guid(activeTheme.ThemeId);
			Guid themeId = activeThemeId;

			// A "t" query value that is not a valid GUID makes the constructor throw, and the
			// catch falls back to the active theme id.
			if (Request.QueryString["t"] != null)
			{
				try { themeId = new Guid(Request.QueryString["t"].Trim()); }
				catch { themeId = activeThemeId; }
			}

			// If no theme with this id loads, the defaults above are kept and only the footer and
			// separator are adjusted in the else branch.
			if (theme.LoadByPrimaryKey(themeId))
			{
				//Store the current theme as a session variable
				Session.Add("parmGlobal_UserTheme_guid", themeId);
				
				//Load values from theme

				background_body_style = "margin:0px;overflow:hidden";
				// The island alignment, lowercased, sets the body's text-align, and the same value
				// sets the island's float below.
				background_body_style += ";text-align:" + theme.LoginPageIsland.Alignment.ToLower();
				if (theme.LoginPageBody.BackgroundColor.Enabled)
					background_body_style += ";background-color:" + theme.LoginPageBody.BackgroundColor.Value;
				if (theme.LoginPageBody.BackgroundImage.Enabled)
				{
					//Retrieve the background image
					string bodyImagePath = theme.GetImage("LoginPageBody", HttpContext.Current);
					if(!String.IsNullOrEmpty(bodyImagePath))
					{
						// A "." is put in front of the path from GetImage, so a path such as
						// "/x.png" becomes "./x.png", like the default image urls.
						background_body_style += ";background-image:url('." + bodyImagePath + "')";
						background_body_style += ";background-repeat:" + theme.LoginPageBody.BackgroundImage.TileMethod.ValueCSS;
					}
				}
		
				background_island_style = "text-align:" + "left";
				background_island_style += ";float:" + theme.LoginPageIsland.Alignment.ToLower();
				// Only the exact value "Center" adds margin:auto; this comparison is
				// case-sensitive, while the CSS values use the lowercased alignment.
				if (theme.LoginPageIsland.Alignment == "Center")
					background_island_style += ";margin:auto";
				if (theme.LoginPageIsland.BackgroundColor.Enabled)
					background_island_style += ";background-color:" + theme.LoginPageIsland.BackgroundColor.Value;
				if (theme.LoginPageIsland.BackgroundImage.Enabled)
				{
					//Retrieve the background image
					string islandImagePath = theme.GetImage("LoginPageIsland", HttpContext.Current);
					if (!String.IsNullOrEmpty(islandImagePath))
					{
						background_island_style += ";background-image:url('." + islandImagePath + "')";
						background_island_style += ";background-repeat:" + theme.LoginPageIsland.BackgroundImage.TileMethod.ValueCSS;
					}
				}
				background_island_style += ";width:" + theme.LoginPageIsland.Width.ToString() + "px";
				background_island_style += ";height:" + theme.LoginPageIsland.Height.ToString() + "px";
				background_island_style += ";margin-top:" + theme.LoginPageIsland.TopMargin.ToString() + "px";
			
				inputs_style = "position:" + "relative";
				inputs_style += ";left:" + theme.LoginPageIsland.InputsPositionLeft.ToString() + "px";
				inputs_style += ";top:" + theme.LoginPageIsland.InputsPositionTop.ToString() + "px";
			}
			else
			{
				// Without a theme the footer gets a fixed negative top margin and left offset, and
				// the separator is forced onto its own cleared line.
				divFooter.Style.Add(HtmlTextWriterStyle.Margin, "-70px 0px 0px 330px");
				lineSeparator.Attributes.Add("style", "display:block;clear:both");
			}

			body.Attributes.Add("style", background_body_style);
			divIsland.Attributes.Add("style", background_island_style);
			tableInputs.Attributes.Add("style", inputs_style);
			// Inputs default to 110 pixels; the culture "en-US" widens them to 160 and the neutral
			// "es" narrows them to 90, while cultures such as "es-ES" match neither case and keep
			// 110.
			int width = 110;
			switch (System.Threading.Thread.CurrentThread.CurrentUICulture.ToString())
			{
				case "en-US":
					width = 160;
					break;
				case "es":
					width = 90;
					break;
			}
			// Cell widths are set as a bare number with no unit, while the controls themselves get
			// Unit.Pixel widths.
			tdDropDomains.Style[HtmlTextWriterStyle.Width] = width.ToString();
			dropDomains.Width = Unit.Pixel(width);
			tdTextUser.Style[HtmlTextWriterStyle.Width] = width.ToString();
			textUser.Width = Unit.Pixel(width);
			tdTextPass.Style[HtmlTextWriterStyle.Width] = width.ToString();
			textPass.Width = Unit.Pixel(width);
		}

        protected void igwibLogin_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Re-evaluate the license on every login attempt.
            Dravobex.ContentCentral.WebUI.AppCode.LoginLicenseAction licenseGate = Dravobex.ContentCentral.WebUI.AppCode.LoginLicenseGate.Evaluate();
            // Response.Redirect ends the response by default, so the return only matters if the
            // redirect does not end it.
            if (licenseGate == Dravobex.ContentCentral.WebUI.AppCode.LoginLicenseAction.RedirectToRegister)
            {
                Response.Redirect("~/Register.aspx");
                return;
            }
            if (licenseGate == Dravobex.ContentCentral.WebUI.AppCode.LoginLicenseAction.BlockLogin)
            {
                // On BlockLogin the gate's own message replaces the license notice, and no
                // credentials are checked.
                trLicense.Visible = false; // Hide the license panel.
                labelError.Text = Dravobex.ContentCentral.WebUI.AppCode.LoginLicenseGate.GetLoginBlockedMessage();
                return;
            }
            // For a legacy status other than Eval or Licensed (expired or invalid), the error row
            // is hidden and nothing else happens, so the license notice from OnLoad stays as the
            // only feedback.
            if (_licenseStatus != LegacyLicenseStatus.Eval && _licenseStatus != LegacyLicenseStatus.Licensed)
                trError.Visible = false;
            else
			{
				trLicense.Visible = false;
				labelError.Text = "";
				// Stops when a validator (required user name or its pattern) failed on this
				// postback.
				if (!IsValid) return;

				string userName = textUser.Text;
				string domain = null;
				// If the list holds no items, the raw posted value named dropDomains, when
				// present, is taken as the domain.
				if (dropDomains.Items.Count < 1)
				{
					if (!String.IsNullOrEmpty(Request.Form["dropDomains"]))
					{
						domain = Request.Form["dropDomains"];
					}
				}
				else
				{
					// An empty item value (the "none" entry) means a local sign-in with a null
					// domain; any other choice passes the item's text, the FQDN, rather than its
					// id value.
					domain = dropDomains.SelectedItem.Value.Length < 1 ? null : dropDomains.SelectedItem.Text;
				}

				AuthenticationResult authResult = BusinessObjects.User.Authenticate(domain, userName, textPass.Text);

				// Each failure result maps to a localized message, and anything unlisted gets the
				// generic error. The session is logged out, the message is shown and the rejection
				// is recorded before returning.
				if (authResult != AuthenticationResult.Success)
				{
					string errMsg = "";
					switch (authResult)
					{
						case AuthenticationResult.AccountDisabled:
							errMsg = GetLocalResourceObject("SR_AccountDisabled").ToString() + "<br />" + GetLocalResourceObject("SR_ContactAdmin").ToString();
							break;
						case AuthenticationResult.Failure:
							errMsg = GetLocalResourceObject("SR_InvalidUserOrPassEntered").ToString();
							break;
						case AuthenticationResult.PasswordExpired:
							errMsg = GetLocalResourceObject("SR_PasswordExpired").ToString();
							break;
						default:
							errMsg = GetLocalResourceObject("SR_UnknownLoginError").ToString() + "<br />" + GetLocalResourceObject("SR_ContactAdmin").ToString();
							break;
					}
					myUtil.Logout();
					labelError.Text = errMsg;

					Security.Authentication.RecordRejectedLogin(HttpContext.Current, domain, userName, GetLocalResourceObject("SR_Failure").ToString(), null, GetLocalResourceObject("SR_Login").ToString(), true);

					return;
				}

				//Check the actual user (in the case we're preforming a Login As)
				User user = new User();
				user.LoadByOptionalDomainAndUsername(domain, userName);
				// A non-empty hidden actualUser field marks a Login As: the typed credentials
				// belong to the administrator, and the hidden value names the target account,
				// split into domain and user name.
				string actualUser = textActualUser.Value.Trim();
				if (!string.IsNullOrEmpty(actualUser))
				{
					//This is a "Login As" execution
					bool abortLogin = false;
					//The authenticated User is who we're trying to Login As. We need to make sure they're an administrator and that the "Actual User" is a real user
					if (user.IsAdministrator())
					{
						string actualUserDomain;
						string actualUserUsername;
						user = new User();
						BusinessObjects.User.SplitDomainUserName(actualUser, out actualUserDomain, out actualUserUsername);
						if (!user.LoadByOptionalDomainAndUsername(actualUserDomain, actualUserUsername))
						{
							//The actual username doesn't exist.
							abortLogin = true;
						}
					}
					else
					{
						//You can't use Login As
						abortLogin = true;
					}

					// Both failure cases log out and show the same generic invalid-user message,
					// so the response does not reveal which check failed.
					if (abortLogin)
					{
						myUtil.Logout();
						labelError.Text = GetLocalResourceObject("SR_InvalidUserOrPass").ToString();
						return;
					}
				}
				else
				{
					// Users with MFA enabled are not signed in here; a pending login is kept in
					// session and the browser returns to this page with ssoMfa=1. The Login As
					// path never reaches this check.
					if (user.IsMfaEnabled)
					{
						Security.PendingMfaLogin.Begin(Session, user, domain, true, true);
						Response.Redirect("~/Login.aspx?ssoMfa=1");
						return;
					}
					// When MFA is required but the user has none, sign-in still continues, and the
					// session flag asks for setup afterwards.
					if (LoginLogoutSettings.MfaRequired && !user.IsMfaEnabled)
					{
						Session[Base.WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
					}
					// Only UserId is set on the new record. Series and Token are read after Save
					// and written in the same space-separated format that OnLoad splits.
					if (LoginLogoutSettings.AllowRemeberUserNameAndPassword && checkRememberLogin.Checked)
					{
						RememberLogin remember = new RememberLogin();
						remember.AddNew();
						remember.UserId = user.Id;
						remember.Save();

						HttpCookie cookieUserNameAndPassword = new HttpCookie("LoginUserNameAndPassword");
						cookieUserNameAndPassword.HttpOnly = true;
						cookieUserNameAndPassword.SetSameSiteLax();
						cookieUserNameAndPassword.Expires = DateTime.Now.AddDays(365);
						cookieUserNameAndPassword.Value = remember.UserId.Value.ToString("N") + " " + remember.Series.Value.ToString("N") + " " + remember.Token.Value.ToString("N");
						Response.Cookies.Add(cookieUserNameAndPassword);
						Session[Base.WebSessionKeys.WebSession_KeepLoggedIn_bool] = true;
					}

					// Set only on the typed-password path; a Login As leaves this session flag as
					// it was.
					Session[Base.WebSessionKeys.WebSession_PasswordVerified_bool] = true;
				}
				// Compared with the cookie sign-in in OnLoad, this call passes
				// ConsiderPasswordAlreadyVerified false and ForceTargetURL true, with the same
				// redirect target from the hidden field.
				Dravobex.ContentCentral.WebUI.Security.Authentication.LoginUser(user, false, true, false, textRedirectUrl.Value, true);
			}
        }
    }
}
