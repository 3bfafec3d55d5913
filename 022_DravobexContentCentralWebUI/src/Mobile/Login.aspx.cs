/*
 * Serves the mobile sign-in page. Every load deletes stale view-state and remember-login rows,
 * then reads the license to fill or hide a banner. Only on the first request it also builds the
 * domain list, restores cookies, and tries an automatic sign-in from a remember-login cookie,
 * replacing that cookie's token each time. lnkLogin_Click checks a license gate and validates the
 * fields. It then maps the chosen domain to an FQDN and authenticates, and either hands MFA users
 * to a pending-login redirect or signs them in. lnkFullSite_Click sends the browser to the
 * application's main login page.
 */
using System;
using Sustainsys.Saml2.HttpModule;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.Security;

namespace Dravobex.ContentCentral.WebUI.Mobile {
	public partial class Login : BasePage {
		#region Private Variables

		/// <summary>
		/// Both fields are filled in OnLoad from the same UserLicense instance, before the banner
		/// switch reads the status.
		/// </summary>
		private LegacyLicenseStatus _licenseStatus;
		private int _numLicensedUsers;

		#endregion


		//==========================================================================
		#region Page Load
		//==========================================================================

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// testing...
			if (IsPostBack) {
				divError.Visible = true;
				lblError.Text = "Postback";
			}

			// Runs on postbacks too. Both helpers log and swallow their exceptions, so a database
			// cleanup failure never stops the login page from rendering.
			CleanUpViewStateInDB();
			CleanUpRememberLoginInDb();

			///////////////////////   checking license
			lblLicense.Text = "";
			// Status, user count, edition, expiration and days left are all read from this one
			// instance for the rest of OnLoad.
			UserLicense lic = new UserLicense();

			_licenseStatus = lic.LicenseStatus;
			_numLicensedUsers = lic.NumberOfUsers;

			divLicense.Visible = true;
			// Only Licensed hides the banner. Every other status leaves divLicense visible, and
			// Eval shares the default branch.
			switch (_licenseStatus) {
				case LegacyLicenseStatus.EvalExpired:
					lblLicense.Text = GetLocalResourceObject("SR_EvalExpiredRequestExtension").ToString() + "<br />" +
						string.Format(GetLocalResourceObject("SR_EvalExpiredRequestExtension2").ToString(),
						"<a class=\"license\" href=\"http://www.vendor.example/products/content-central/extend-evaluation/\" target=\"dravobexWeb\">",
						"</a>");
					break;
				case LegacyLicenseStatus.EvalInvalid:
					lblLicense.Text = GetLocalResourceObject("SR_UnknownLicenseError").ToString() + "<br />" +
						GetLocalResourceObject("SR_ContactAdmin").ToString();
					break;
				case LegacyLicenseStatus.Expired:
					// Assumes an Expired license always has an expiration date, because reading
					// Value on an empty nullable date throws.
					lblLicense.Text = String.Format(GetLocalResourceObject("SR_LicenseExpired").ToString(),
						lic.ExpirationDate.Value.ToShortDateString()) + "<br />" +
						GetLocalResourceObject("SR_ContactAdmin").ToString();
					break;
				case LegacyLicenseStatus.Invalid:
					lblLicense.Text = GetLocalResourceObject("SR_UnknownLicenseError").ToString() + "<br />" +
						GetLocalResourceObject("SR_ContactAdmin").ToString();
					break;
				case LegacyLicenseStatus.Licensed:
					divLicense.Visible = false;
					break;
				case LegacyLicenseStatus.Eval:
				default:
					// The re-check means any status without its own case leaves the label empty
					// while divLicense stays visible.
					if (lic.LicenseStatus == LegacyLicenseStatus.Eval) {
						lblLicense.Text = string.Format(GetLocalResourceObject("SR_EvalDaysLeft").ToString() + "<br />",
							lic.DaysLeft);
						// The extension link is added only near the end of an evaluation: with 3
						// days left it appears, with 4 it does not.
						if (lic.DaysLeft <= 3) {
							lblLicense.Text += string.Format(GetLocalResourceObject("SR_RequestExtension").ToString(),
								"<a class=\"license\" href=\"http://www.vendor.example/products/content-central/extend-evaluation/\" target=\"dravobexWeb\">",
								"</a>");
						}
					}
					break;
			}

			////////////////////////////  DomainList

			LoginLogoutSettings ls = new LoginLogoutSettings();
			// Runs only on the first request, so a postback does not add the domains again or
			// repeat the remember-login attempt.
			if (!IsPostBack) {
				// Small Business Edition skips Active Directory domains, so its list can hold at
				// most the "None" entry.
				if (lic.Edition != ContentCentralEdition.Small_Business_Edition) {
					ActiveDirectoryDomainCollection adCol = new ActiveDirectoryDomainCollection();
					adCol.LoadEnabledWithActiveUsers();

					foreach (ActiveDirectoryDomain ad in adCol) {
						// The value is the domain Guid in "N" form (32 hex digits, no hyphens).
						// lnkLogin_Click parses it back with new Guid.
						listDomain.Items.Add(new ListItem(ad.Fqdn, ad.Id.Value.ToString("N")));
					}

				}

				int totUsers = BusinessObjects.User.TotalLocalActiveUserCount();
				if (totUsers > 0) {
					// Example: with two domains and some local users the list is None, A, B, and
					// None (empty value) at index 0 is selected by default, which means a local
					// account.
					listDomain.Items.Insert(0, new ListItem(GetLocalResourceObject("SR_None").ToString(), ""));
				}
				listDomain.SelectedIndex = 0;

				// With fewer than two items there is no choice to make, so the domain row is
				// hidden.
				if (listDomain.Items.Count < 2) {
					divDomain.Visible = false;
				}

				// now, check if there are any cookies and index to that selectedIndex...

				if (lic.Edition != ContentCentralEdition.Small_Business_Edition) {
					HttpCookie cookie = Request.Cookies["LoginDomain"];
					if (cookie != null) {
						try {
							// Setting a value that is not in the list throws, for example a domain
							// that has since been disabled. The catch falls back to the first
							// item.
							listDomain.SelectedValue = cookie.Value;
						}
						catch {
							listDomain.SelectedIndex = 0;
						}
					}
				}

				// When remembering is on, the saved username is filled in and focus moves to the
				// password box.
				if (ls.RememberUserName) {
					HttpCookie cookie = Request.Cookies["LoginUserName"];
					if (cookie != null) {
						textUsername.Text = cookie.Value;
						textPass.Focus();
					}
				}
				else {
					// When remembering is off, a LoginUserName cookie dated yesterday is sent so
					// the browser drops any stored username.
					HttpCookie ckie = new HttpCookie("LoginUserName");
					ckie.HttpOnly = true;
					ckie.SetSameSiteLax();
					ckie.Expires = System.DateTime.Now.AddDays(-1);
					Response.Cookies.Add(ckie);
				}

				// remember me cookie...
				divRemember.Visible = ls.AllowRemeberUserNameAndPassword;
				if (ls.AllowRemeberUserNameAndPassword) {
					HttpCookie cookie = Request.Cookies["LoginUserNameAndPassword"];
					if (cookie != null) {
						Guid userId;
						Guid tokenId;
						Guid authorizationId;
						// The single cookie value is split into three Guids that must all match a
						// stored record.
						RememberLogin.SplitRememberLoginCookieValue(cookie.Value, out userId, out tokenId, out authorizationId);

						// authentication based on userId, tokenId, authorizationId, and browserFingerprint
						// create cookie and new tokenId
						// refresh page
						// create a new tokenID for the user that is logging in, we're gonna create a new recordID and create a new lognin cookie, because we dont allow the same cookie
						// be used more than once.
						RememberLogin rMe = new RememberLogin();
						// On a full match the record is deleted and a new record and cookie are
						// issued, so each remember-login cookie works only once.
						if (rMe.LoadCustom(userId, tokenId, authorizationId)) {
							rMe.MarkAsDeleted();
							rMe.Save();

							Authentication.CreateNewRememberLoginRecordAndCookieForUser(HttpContext.Current, userId, authorizationId);

							// this makes session active, but dont fiddle with sessionId or Time login... 
							User rNewUser = new User();
							rNewUser.LoadByPrimaryKey(userId);
							Session[WebSessionKeys.WebSession_KeepLoggedIn_bool] = true;

							// this must be done to trigger second factor lockout        
							this.Session[WebSessionKeys.WebSession_PasswordVerified_bool] = false;

							Authentication.LoginUser(rNewUser, true, true, false, null);
							// validate
							return;
						}
						else {
							// token is bad, clear cookie, check for match based on userId and authorizationid only, to ask for credentuals
							rMe = new RememberLogin();
							// This matches when the token is wrong but the user and authorization
							// still match. If even that fails, nothing is deleted and the form
							// shows as usual.
							if (rMe.LoadCustom(userId, authorizationId)) {
								// wipe out ALL rememberme records for this userId. Perhaps the user's password was changed but they did not logout...
								RememberLoginCollection rCol = new RememberLoginCollection();
								rCol.LoadCustom(userId);
								rCol.MarkAllAsDeleted();
								rCol.Save();
							}
						}
					}
				}
			}
		}

		//==========================================================================
		#endregion


		//=========================================================================
		#region Event Handlers
		//=========================================================================


		protected void lnkLogin_Click(object sender, EventArgs e) {

			// ensure they have not exceeded how many users are supported
			LoginLicenseAction loginAction = LoginLicenseGate.Evaluate();
			// The license gate runs before input checks, so a blocked or unregistered install
			// never reaches authentication.
			if (loginAction == LoginLicenseAction.RedirectToRegister)
			{
				Response.Redirect("~/Register.aspx", endResponse: true);
				return;
			}

			if (loginAction == LoginLicenseAction.BlockLogin)
			{
				divError.Visible = true;
				lblError.Text = LoginLicenseGate.GetLoginBlockedMessage();
				return;
			}
			//
			if (string.IsNullOrEmpty(textUsername.Text.Trim())) {
				divError.Visible = true;
				lblError.Text = (string)GetLocalResourceObject("SR_EnterUsername");
				return;
			}

			if (string.IsNullOrEmpty(textPass.Text.Trim())) {
				divError.Visible = true;
				lblError.Text = (string)GetLocalResourceObject("SR_EnterPassword");
				return;
			}

			string username = textUsername.Text;
			string domainFqdn = null;
			AuthenticationResult authResult;

			// Index 0 is "None" when local users exist. domainFqdn stays null for a local login,
			// and also when the domain row cannot be loaded.
			if (listDomain.Items.Count > 1 && listDomain.SelectedIndex > 0) {
				ActiveDirectoryDomain dom = new ActiveDirectoryDomain();
				if (dom.LoadByPrimaryKey(new Guid(listDomain.SelectedValue))) {
					domainFqdn = dom.Fqdn;
				}
			}

			authResult = BusinessObjects.User.Authenticate(domainFqdn, username, textPass.Text);
			if (authResult != AuthenticationResult.Success) {
				string error = "";
				switch (authResult) {
					case AuthenticationResult.AccountDisabled:
						error = (string)GetLocalResourceObject("SR_AccountDisabled") + "<br />" +
							(string)GetLocalResourceObject("SR_ContactAdmin");
						break;
					case AuthenticationResult.Failure:
						error = (string)GetLocalResourceObject("SR_InvalidUserOrPassEntered");
						break;
					case AuthenticationResult.PasswordExpired:
						error = (string)GetLocalResourceObject("SR_PasswordExpired");
						break;
					default:
						error = (string)GetLocalResourceObject("SR_UnknownLoginError") + "<br />" +
							(string)GetLocalResourceObject("SR_ContactAdmin");
						break;
				}
				// Every failure code clears session state, shows its message, and records the
				// rejected attempt with the fixed reason "Failure".
				myUtil.Logout();
				lblError.Text = error;
				divError.Visible = true;

				Authentication.RecordRejectedLogin(HttpContext.Current, domainFqdn, username, @"Failure", null, @"Login");

				return;
			}

			User user = new User();
			// Authenticate returns only a result code, so the user record is loaded separately by
			// the same domain and name.
			user.LoadByOptionalDomainAndUsername(domainFqdn, username);

			// MFA users are not signed in here. Their pending state goes into the session and they
			// are sent to the main login's MFA step, and the remember-login checkbox is not
			// applied on this path.
			if (user.IsMfaEnabled)
			{
				PendingMfaLogin.Begin(
					Session,
					user,
					domainFqdn,
					keepLoggedIn: true,
					fromSso: false);
				Response.Redirect("~/Login.aspx?ssoMfa=1", endResponse: true);
				return;
			}

			LoginLogoutSettings ls = new LoginLogoutSettings();
			// Marks the session when policy requires MFA but this user has not enrolled. Set
			// before LoginUser so it is already present at sign-in.
			if (ls.MfaRequired && !user.IsMfaEnabled) {
				Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
			}

			// A manual sign-in creates a fresh remember-login record with no authorization id,
			// unlike the cookie path in OnLoad, which reuses the existing one.
			if (ls.AllowRemeberUserNameAndPassword && checkRememberLogin.Checked) {
				Authentication.CreateNewRememberLoginRecordAndCookieForUser(
					HttpContext.Current, 
					user.Id.Value, 
					null);
				Session[WebSessionKeys.WebSession_KeepLoggedIn_bool] = true;
			}

			Authentication.LoginUser(user, true, true, false, null);
		}

		protected void lnkFullSite_Click(object sender, EventArgs e) {
			string path = Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped);
			path += Request.ApplicationPath.Length > 1 ? Request.ApplicationPath : "";
			if (!path.EndsWith("/")) {
				path += "/";
			}
			path += "Login.aspx?bypassMobile=1";
			Response.Redirect(path);
		}

		#endregion

		#region Clean Up Data 

		/// <summary>
		/// Deletes stored view-state rows more than 12 hours old, measured in UTC.
		/// </summary>
		private void CleanUpViewStateInDB() {
			try {
				DateTime cutOffDate = DateTime.UtcNow;
				cutOffDate = cutOffDate.Subtract(TimeSpan.FromHours(12));
				ViewStateCollection.DeleteOlderThan(cutOffDate);
			}
			catch (Exception ex) {
				Utility.LogException(ex);
			}
		}
		/// <summary>
		/// Deletes remember-login rows more than 365 days old, so older cookies can no longer match
		/// a record.
		/// </summary>
		private void CleanUpRememberLoginInDb() {
			try {
				DateTime cutOffDate = DateTime.UtcNow;
				cutOffDate = cutOffDate.Subtract(TimeSpan.FromDays(365));
				RememberLoginCollection.DeleteOlderThan(cutOffDate);
			}
			catch (Exception ex) {
				Utility.LogException(ex);
			}
		}

		#endregion End(Clean Up Data)) 

	} // end class
} // end namespace
