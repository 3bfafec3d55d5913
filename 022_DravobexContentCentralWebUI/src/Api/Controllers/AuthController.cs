/*
 * Serves the JSON endpoints behind the React sign-in and account pages: password login,
 * expired-password change, the MFA challenge and enrolment, security-question recovery, session
 * status, and the login page's settings, theme, registration and version data. Login either
 * finishes at once or leaves the user in one of two session-held pending states (PendingMfaLogin
 * or PendingExpiredPasswordChange), which the MFA verify endpoints, ChangeExpiredPassword and
 * GetSession read back from the same ASP.NET session. Login and CompleteMfaLogin both end with
 * Authentication.LoginUser followed by GetSessionInfo, which builds the SessionInfo the frontend
 * uses for permissions, timeouts and feature flags. Forgot-password is a two-call flow linked by
 * ForgotPassword_* session keys, and MFA enrolment is a two-call flow linked by the
 * MfaSetup_Secret session key. Most endpoints catch exceptions, write to the event log and return
 * a fallback body instead of letting the error escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Mfa;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ContentCentral.WebUI.AppCode;

using System.Net;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Every route below sits under api/react/auth, so Login is POST api/react/auth/login. Only the
    /// actions marked with SessionAuthFilter are gated by that filter; the others do their own
    /// session checks or need none.
    /// </summary>
    [RoutePrefix("api/react/auth")]
    public class AuthController : ApiController
    {
        /// <summary>Session cookies are SameSite=Lax; require this on mutating auth calls so another site cannot silently use a logged-in cookie.</summary>
        private const string ReactAuthHeaderName = "X-CC-Request";
        /// <summary>
        /// ChangeExpiredPassword passes the check only when one of the header's values is exactly
        /// this string, so a header with any other value is treated as missing.
        /// </summary>
        private const string ReactAuthHeaderValue = "1";

        /// <summary>
        /// Validates input, clears stale pending flows, checks the license, resolves the domain and
        /// calls User.Authenticate. The result then leads to one of four outcomes: disabled
        /// (rejected), expired (a pending password change plus a token), success for an MFA-enabled
        /// user (a pending MFA login with no session login yet), or plain success (full login and
        /// SessionInfo). Every other result falls through to one generic invalid-credentials reply,
        /// so the reply is the same for a wrong username and a wrong password.
        /// </summary>
        [HttpPost]
        [Route("login")]
        public IHttpActionResult Login([FromBody] LoginRequest request)
        {
            // A null body and a blank username are both caught here, before any session, license
            // or database work, so nothing below has to guard against a null request.
            if (request == null || string.IsNullOrWhiteSpace(request.Username))
            {
                return Content(HttpStatusCode.BadRequest,
                    ApiErrorResponse.BadRequest("Username is required"));
            }

            if (string.IsNullOrWhiteSpace(request.Password))
            {
                return Content(HttpStatusCode.BadRequest,
                    ApiErrorResponse.BadRequest("Password is required"));
            }

            try
            {
                HttpContext cur = HttpContext.Current;
                // Clearing both pending states first discards a half-finished MFA or
                // expired-password flow left by an earlier attempt in this session. Without it,
                // GetSession would keep reporting MfaRequired, and ChangeExpiredPassword could
                // still read the old pending record, even after this new attempt fails or is for a
                // different account.
                PendingExpiredPasswordChange.Clear(cur?.Session);
                PendingMfaLogin.Clear(cur?.Session);
                // The license check runs inside the try, so an exception from it ends in the
                // generic 500 reply. A blocked license returns 403 with the current license state,
                // which lets the frontend show why sign-in is refused.
                if (!Dravobex.ContentCentral.BusinessObjects.Licensing.LicenseGate.MayRunCached())
                {
                    return Content(HttpStatusCode.Forbidden,
                        ApiErrorResponse.LicenseBlocked(LicenseStateBuilder.Current()));
                }

                // Same domain resolution as GetSecurityQuestions. A null or empty value, or the
                // Guid.Empty string used by GetDomains for its "(None - Local User)" entry, leaves
                // domainName empty for a local account. A parseable GUID is mapped to a name by
                // ActiveDirectoryDomain.GetName, and anything else is used as the name itself; for
                // example "CORP" does not parse as a GUID, so domainName becomes "CORP".
                string domainName = string.Empty;
                if (!string.IsNullOrEmpty(request.Domain) &&
                    request.Domain != Guid.Empty.ToString())
                {
                    if (Guid.TryParse(request.Domain, out Guid domainId))
                    {
                        domainName = ActiveDirectoryDomain.GetName(domainId);
                    }
                    else
                    {
                        domainName = request.Domain;
                    }
                }

                AuthenticationResult authResult = Dravobex.ContentCentral.BusinessObjects.User.Authenticate(
                    domainName,
                    request.Username,
                    request.Password);

                // Each rejection records the attempt with the resolved domain and username before
                // replying. The status text is "Expired" for the expired case and "Failure" for
                // disabled and every other failed result.
                if (authResult == AuthenticationResult.AccountDisabled)
                {
                    Authentication.RecordRejectedLogin(System.Web.HttpContext.Current, domainName, request.Username,
                        "Failure", null, "Login", true);
                    return UnauthorizedJson("Account is disabled. Please contact your administrator.");
                }

                if (authResult == AuthenticationResult.PasswordExpired)
                {
                    Authentication.RecordRejectedLogin(System.Web.HttpContext.Current, domainName, request.Username,
                        "Expired", null, "Login", true);

                    // Never cache this response (back button leak protection).
                    HttpContext cur3 = HttpContext.Current;
                    // The no-store header is set before any reply in this branch, so the
                    // token-bearing response below and the error replies are not kept in the
                    // browser cache.
                    cur3.Response.Cache.SetNoStore();

                    // The User object is needed by PendingExpiredPasswordChange.Begin. If the name
                    // that just authenticated cannot be loaded, the client is told to sign in
                    // again and no token is issued.
                    User expiredUser = new User();
                    if (!expiredUser.LoadByOptionalDomainAndUsername(domainName, request.Username))
                    {
                        return UnauthorizedJson("Please sign out and sign in again.");
                    }

                    // A user id already on this session means a signed-in user is present in this
                    // browser session. The expired-password flow refuses in that case rather than
                    // starting a pending change alongside a live login.
                    Guid? requiresChangeUserId = Authentication.GetAuthenticatedUser_Id(cur3);
                    if (requiresChangeUserId.HasValue)
                    {
                        return UnauthorizedJson("Please sign out and sign in again.");
                    }

                    // Begin stores the pending change in the session and produces the token sent
                    // back as ExpiredPasswordChangeToken. ChangeExpiredPassword goes on only when
                    // the same session still holds this record and the posted token passes
                    // VerifyToken. ComplexityDescription lets the form show the password rules
                    // before the user submits.
                    PendingExpiredPasswordChange pendingExpiredPassword =
                        PendingExpiredPasswordChange.Begin(cur3.Session, expiredUser);

                    return Ok(new ApiResponse<object>(new
                    {
                        MfaRequired = false,
                        PasswordChangeRequired = true,
                        ExpiredPasswordChangeToken = pendingExpiredPassword.Token,
                        ComplexityDescription = new LoginLogoutSettings().BuildPasswordComplexityDescription()
                    }));
                }

                // Disabled and expired results have already returned, so this records every other
                // failed result. The reply for those results is built in the else branch below,
                // after the Success block.
                if (authResult != AuthenticationResult.Success)
                {
                    Authentication.RecordRejectedLogin(System.Web.HttpContext.Current, domainName, request.Username,
                        "Failure", null, "Login", true);
                }

                if (authResult == AuthenticationResult.Success)
                {
                    User authenticatedUser = new User();
                    // The lookup uses the same domain and username pair passed to Authenticate. If
                    // it misses, the reply is "User not found" sent through UnauthorizedJson,
                    // which means HTTP 200 with an unauthorized body.
                    if (!authenticatedUser.LoadByOptionalDomainAndUsername(domainName, request.Username))
                    {
                        return UnauthorizedJson("User not found");
                    }

                    // An MFA-enabled user is not logged in here: there is no LoginUser call and no
                    // remember-me cookie. KeepLoggedIn is handed to Begin, and CompleteMfaLogin
                    // later also honours RememberLogin from the verify request. MfaVerify or
                    // MfaVerifyRecovery must follow in the same session to finish sign-in.
                    if (authenticatedUser.IsMfaEnabled)
                    {
                        // Hold the login in the session until the second factor is verified.
                        // GetSession reports the pending state, and the frontend shows its MFA challenge.
                        HttpContext context = HttpContext.Current;
                        PendingMfaLogin.Begin(context.Session, authenticatedUser, domainName, request.KeepLoggedIn, false);

                        return Ok(new ApiResponse<object>(new
                        {
                            MfaRequired = true,
                            Verified = false
                        }));
                    }

                    // Actual MFA enforcement uses MfaRequired from LoginLogoutSettings + IsMfaEnabled from user
                    LoginLogoutSettings ss = new LoginLogoutSettings();
                    // MFA-enabled users have already returned above, so IsMfaEnabled is false at
                    // this point and the value is simply ss.MfaRequired. Example: if the policy
                    // requires MFA, a user without MFA is logged in but flagged for setup.
                    bool mfaSetupPending = ss.MfaRequired && !authenticatedUser.IsMfaEnabled;

                    // Perform the login
                    Authentication.LoginUser(authenticatedUser, false, false, false, null, true);
                    // The language cookie is set after LoginUser, from the same loaded user.
                    Authentication.CheckAndSetLanguageCookie(System.Web.HttpContext.Current, authenticatedUser);

                    // Set MFA setup required flag for frontend redirect
                    if (mfaSetupPending)
                    {
                        // IsMfaSetupRequired reads this flag into SessionInfo.MfaSetupRequired,
                        // and MfaEnable removes it once enrolment succeeds. Endpoints marked
                        // AllowWhenMfaSetupPending stay reachable while it is set.
                        System.Web.HttpContext.Current.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
                    }

                    // Handle keep me logged in
                    if (request.KeepLoggedIn && ss.AllowRemeberUserNameAndPassword)
                    {
                        Authentication.CreateNewRememberLoginRecordAndCookieForUser(
                            System.Web.HttpContext.Current,
                            authenticatedUser.Id.Value, null);
                        System.Web.HttpContext.Current.Session[WebSessionKeys.WebSession_KeepLoggedIn_bool] = true;
                    }

                    // Expires CC_UseClassicUI so that a classic-UI choice stored in the browser is
                    // not carried into the session just started here.
                    ClearClassicUICookie();

                    // GetSessionInfo also stamps LastActivity in the session. On a fresh session
                    // there is no earlier value, so SessionRemainingMinutes equals the full
                    // session timeout.
                    var sessionInfo = GetSessionInfo(authenticatedUser);
                    
                    return Ok(new ApiResponse<SessionInfo>(sessionInfo));
                }
                else
                {
                    // Authentication failed - return failure reason
                    string errorMessage = "Invalid username or password.";
                    return UnauthorizedJson(errorMessage);
                }
            }
            catch (Exception ex)
            {
                // Writing to the event log can itself throw. The inner catch keeps a logging
                // failure from replacing the generic 500 reply below.
                try
                {
                    System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite",
                        Utility.ExceptionToEventLogString(ex),
                        System.Diagnostics.EventLogEntryType.Error);
                }
                catch
                {
                    // Ignore logging errors
                }
                
                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError(Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("INTERNAL_ERROR")));
            }
        }

        /// <summary>
        /// Finishes an expired-password change that Login started. Checks run in this order: the
        /// required header, the license, the pending record and its token, presence and length of
        /// the fields, the user and Matches, the current password, then a serializable transaction
        /// that re-checks and saves. The endpoint does not call LoginUser, so on success the client
        /// must sign in again with the new password.
        /// </summary>
        [HttpPost]
        [Route("expired-password")]
        public IHttpActionResult ChangeExpiredPassword([FromBody] ExpiredPasswordChangeRequest request)
        {
            try
            {
                HttpContext context = HttpContext.Current;
                // No-store is set first so that every reply from this action, error replies
                // included, is excluded from caching.
                context.Response.Cache.SetNoStore();

                // Without the header, the reply is HTTP 200 carrying CSRF_HEADER_REQUIRED, sent
                // before the license, the session or the body is looked at.
                if (!Request.Headers.TryGetValues(ReactAuthHeaderName, out var headerVals) || !headerVals.Contains(ReactAuthHeaderValue))
                {
                    return Ok(new ApiErrorResponse("CSRF_HEADER_REQUIRED", "Request could not be verified."));
                }

                if (!Dravobex.ContentCentral.BusinessObjects.Licensing.LicenseGate.MayRunCached())
                {
                    return Content(HttpStatusCode.Forbidden,
                        ApiErrorResponse.LicenseBlocked(LicenseStateBuilder.Current()));
                }

                // Read is given the current UTC time and returns the pending record for this
                // session, or null. A null record, a missing body or a failed token check all lead
                // to ExpiredPasswordRecoveryEnded, which clears the record, so a wrong token
                // forces a fresh sign-in instead of allowing another try.
                PendingExpiredPasswordChange pending =
                    PendingExpiredPasswordChange.Read(context?.Session, DateTime.UtcNow);
                if (request == null || pending == null || !pending.VerifyToken(request.Token))
                {
                    return ExpiredPasswordRecoveryEnded();
                }

                // Empty fields give PASSWORD_INVALID and leave the pending record in place, so the
                // user can correct the form and resubmit with the same token.
                if (string.IsNullOrEmpty(request.CurrentPassword) ||
                    string.IsNullOrEmpty(request.NewPassword) ||
                    string.IsNullOrEmpty(request.ConfirmPassword))
                {
                    return Ok(new ApiErrorResponse("PASSWORD_INVALID", "Enter your current password, new password and confirmation."));
                }

                // Each field is capped at 4096 characters before authentication or validation
                // runs. For example, a 5000-character new password is rejected here whatever the
                // complexity rules would say.
                if (request.CurrentPassword.Length > 4096 ||
                    request.NewPassword.Length > 4096 ||
                    request.ConfirmPassword.Length > 4096)
                {
                    return Ok(new ApiErrorResponse("PASSWORD_INVALID", "Password is too long."));
                }

                User pendingUser = new User();
                // The pending record names one user id. If that user can no longer be loaded, or
                // pending.Matches rejects the loaded user, recovery ends and the record is
                // cleared.
                if (!pendingUser.LoadByPrimaryKey(pending.UserId) || !pending.Matches(pendingUser))
                {
                    return ExpiredPasswordRecoveryEnded();
                }

                // The current password is re-checked with an empty domain and the stored username.
                // The only result that lets the change go on is PasswordExpired. Failure or
                // AccountDisabled count as a wrong entry: the attempt is recorded,
                // PASSWORD_INVALID is returned and the pending record is kept. Any other result,
                // Success included, ends recovery.
                AuthenticationResult currentPasswordCheck = Dravobex.ContentCentral.BusinessObjects.User.Authenticate(
                    string.Empty,
                    pendingUser.UserName,
                    request.CurrentPassword);
                if (currentPasswordCheck != AuthenticationResult.PasswordExpired)
                {
                    if (currentPasswordCheck == AuthenticationResult.Failure ||
                        currentPasswordCheck == AuthenticationResult.AccountDisabled)
                    {
                        // The failed attempt is noted on the pending record before the
                        // rejected-login audit entry is written.
                        pending.RecordFailedAttempt();
                        Authentication.RecordRejectedLogin(System.Web.HttpContext.Current, string.Empty,
                            pendingUser.UserName, "Failure", null, "Login", true);
                        return Ok(new ApiErrorResponse("PASSWORD_INVALID", "Current password could not be verified. Please try again."));
                    }

                    return ExpiredPasswordRecoveryEnded();
                }

                // Serializable transaction keeps the same-account verification and UserPassword history linked.
                using (DatabaseTransactionScope tran = new DatabaseTransactionScope(
                    EntitySpaces.Interfaces.esTransactionScopeOption.Required,
                    System.Data.IsolationLevel.Serializable))
                {
                    // Reloading and re-matching inside the serializable transaction puts this
                    // check and the save below in one transaction. If the user changed since the
                    // first load, recovery ends, and returning here leaves the block without
                    // calling tran.Complete().
                    if (!pendingUser.LoadByPrimaryKey(pending.UserId) || !pending.Matches(pendingUser))
                    {
                        return ExpiredPasswordRecoveryEnded();
                    }

                    // A null result means the new password and its confirmation are acceptable for
                    // this user. Any other result is a message shown to the user as
                    // PASSWORD_INVALID, and the pending record stays so another password can be
                    // tried.
                    string validationError = Users.Management.ChangePasswordHelper.GetPasswordValidationError(
                        pendingUser,
                        request.NewPassword,
                        request.ConfirmPassword);
                    if (validationError != null)
                    {
                        return Ok(new ApiErrorResponse("PASSWORD_INVALID", validationError));
                    }

                    // Complete is reached only after Save returns. An exception in Save therefore
                    // skips Complete and goes to the outer catch, which gives the 500 reply.
                    pendingUser.PassWordClearText = request.NewPassword;
                    pendingUser.Save();
                    tran.Complete();
                }

                // Both pending states are cleared only after the transaction block has finished.
                // From here on, the token cannot be used again in this session.
                PendingExpiredPasswordChange.Clear(context.Session);
                PendingMfaLogin.Clear(context.Session);

                // The password is already saved at this point, so an audit failure is logged but
                // does not change the Success reply.
                try
                {
                    LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, pendingUser,
                        context.Request.UserHostAddress,
                        "Changed expired password at login: " + pendingUser.DomainUserName);
                }
                catch (Exception auditEx)
                {
                    LogError("Expired password change audit failed", auditEx);
                }

                return Ok(new ApiResponse<object>(new { Success = true }));
            }
            catch (Exception ex)
            {
                LogError("Expired password change failed", ex);
                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("Unable to change your password. Please try signing in again."));
            }
        }

        /// <summary>
        /// Clears the pending expired-password record and returns HTTP 200 with
        /// PASSWORD_CHANGE_RESTART_REQUIRED, which tells the client to start over at the sign-in
        /// form.
        /// </summary>
        private IHttpActionResult ExpiredPasswordRecoveryEnded()
        {
            PendingExpiredPasswordChange.Clear(HttpContext.Current?.Session);
            return Ok(new ApiErrorResponse(
                "PASSWORD_CHANGE_RESTART_REQUIRED",
                "This password-change request has expired or the account has changed. Please sign in again."));
        }

        /// <summary>
        /// AllowWhenMfaSetupPending lets a user who is being held for MFA enrolment still sign out.
        /// Both paths return the same Success body, so the client treats the user as logged out
        /// even if Authentication.Logout threw and the classic-UI cookie was not cleared.
        /// </summary>
        [HttpPost]
        [Route("logout")]
        [SessionAuthFilter(AllowWhenMfaSetupPending = true)]
        public IHttpActionResult Logout()
        {
            try
            {
                // Perform logout
                Authentication.Logout(false, null, true, null, false, null);

                // Clear classic UI cookie
                ClearClassicUICookie();

                return Ok(new ApiResponse<object>(new { Success = true }));
            }
            catch (Exception)
            {
                return Ok(new ApiResponse<object>(new { Success = true }));
            }
        }

        /// <summary>
        /// Reports sign-in state to the frontend, in this order: a pending MFA login, the session
        /// user, a remember-me restore, the auth token check, and the user load. Only a fully
        /// loaded user reaches GetSessionInfo, which also resets the LastActivity countdown.
        /// </summary>
        [HttpGet]
        [Route("session")]
        public IHttpActionResult GetSession()
        {
            try
            {
                HttpContext context = HttpContext.Current;

                // A pending MFA login is checked before any user id. Between Login and MFA
                // verification, the frontend therefore sees Authenticated false with MfaRequired
                // true and shows the challenge. CompleteMfaLogin clears the pending login before
                // LoginUser so that this branch stops matching.
                if (PendingMfaLogin.Read(context.Session, DateTime.UtcNow) != null)
                {
                    return Ok(new ApiResponse<SessionInfo>(new SessionInfo
                    {
                        Authenticated = false,
                        MfaRequired = true,
                        LicenseState = LicenseStateBuilder.Current()
                    }));
                }

                Guid? userId = Authentication.GetAuthenticatedUser_Id(context);
                bool sessionRestoredFromRememberMe = false;

                // A restore is tried only when the session has no user. After it succeeds, the id
                // is read again, and the flag records that the session was just restored.
                if (!userId.HasValue)
                {
                    // Classic WebSite uses "KeepLoggedIn" cookie (LoginUserRemember) to establish session
                    // Mirror that behavior in the React UI
                    if (Authentication.TryRestoreSessionFromRememberMe(context))
                    {
                        userId = Authentication.GetAuthenticatedUser_Id(context);
                        sessionRestoredFromRememberMe = true;
                    }
                }

                if (!userId.HasValue)
                {
                    return Ok(new ApiResponse<SessionInfo>(new SessionInfo
                    {
                        Authenticated = false,
                        LicenseState = LicenseStateBuilder.Current()
                    }));
                }

                // Honour a server-side halt (e.g. classic "force log out all users"). When the session was
                // just restored from the KeepLoggedIn cookie, this check is skipped.
                if (!sessionRestoredFromRememberMe && !Authentication.IsAuthTokenValid(context))
                {
                    // An invalid auth token gives the same unauthenticated reply as having no user
                    // at all; the session itself is not changed here.
                    return Ok(new ApiResponse<SessionInfo>(new SessionInfo
                    {
                        Authenticated = false,
                        LicenseState = LicenseStateBuilder.Current()
                    }));
                }

                // A null user also gives the unauthenticated reply, so the frontend sees the same
                // shape for every way of not being signed in.
                User user = Authentication.GetAuthenticatedUser(context);
                if (user == null)
                {
                    return Ok(new ApiResponse<SessionInfo>(new SessionInfo
                    {
                        Authenticated = false,
                        LicenseState = LicenseStateBuilder.Current()
                    }));
                }

                var sessionInfo = GetSessionInfo(user);
                return Ok(new ApiResponse<SessionInfo>(sessionInfo));
            }
            catch (Exception)
            {
                // Unlike the other unauthenticated replies, this one carries no LicenseState, and
                // the exception is not logged.
                return Ok(new ApiResponse<SessionInfo>(new SessionInfo 
                { 
                    Authenticated = false 
                }));
            }
        }

        /// <summary>
        /// Lists the sign-in domains for the login page's domain picker. Each Id goes back as
        /// LoginRequest.Domain, where the Guid.Empty string means a local account and any other
        /// GUID is resolved through ActiveDirectoryDomain.GetName.
        /// </summary>
        [HttpGet]
        [Route("domains")]
        public IHttpActionResult GetDomains()
        {
            try
            {
                Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense userLicense = new Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                var domains = new List<object>();

                // Only include domains when the license supports more than one authentication type
                if (userLicense.Edition != Dravobex.ContentCentral.BusinessObjects.Licensing.ContentCentralEdition.Hosting)
                {
                    Dravobex.ContentCentral.BusinessObjects.ActiveDirectoryDomainCollection adDomains = 
                        new Dravobex.ContentCentral.BusinessObjects.ActiveDirectoryDomainCollection();
                    adDomains.LoadEnabled();

                    // Add "(None - Local User)" option only when there are users who can log in locally
                    // (enabled local accounts outside the AD CN). A domain-only install has none, so the prompt is hidden.
                    int localUserCount = Dravobex.ContentCentral.BusinessObjects.User.TotalLocalActiveUserCount();
                    // The local option is added only when at least one local user can sign in.
                    // With a count of 0 the list holds AD domains only, and the domain prompt is
                    // hidden.
                    if (localUserCount > 0)
                    {
                        domains.Add(new
                        {
                            Id = Guid.Empty.ToString(),
                            Name = "(None - Local User)"
                        });
                    }

                    foreach (var domain in adDomains)
                    {
                        // Id.Value throws for a domain with a null id. That exception ends in the
                        // catch below, which replaces the whole list with an empty one.
                        domains.Add(new
                        {
                            Id = ((Dravobex.ContentCentral.BusinessObjects.esActiveDirectoryDomain)domain).Id.Value.ToString(),
                            Name = ((Dravobex.ContentCentral.BusinessObjects.esActiveDirectoryDomain)domain).Fqdn
                        });
                    }
                }

                return Ok(new ApiResponse<System.Collections.Generic.List<object>>(domains));
            }
            catch (Exception ex)
            {
                // Logs the error and returns an empty list with HTTP 200, the same shape as the
                // Hosting case, so the page still renders.
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite", 
                    Utility.ExceptionToEventLogString(ex), 
                    System.Diagnostics.EventLogEntryType.Error);
                    
                return Ok(new ApiResponse<System.Collections.Generic.List<object>>(new System.Collections.Generic.List<object>()));
            }
        }

        [HttpGet]
        [Route("login-settings")]
        public IHttpActionResult GetLoginSettings()
        {
            // Returns the login flag overrides plus the effective SSO mode and the SSO IdP
            // configuration check that the React login page needs to render the SSO button and
            // account fields.
            try
            {
                LoginLogoutSettings ss = new LoginLogoutSettings();

                // Check if forgot password is enabled
                bool forgotPasswordEnabled = ss.AllowForgottenPasswordHandler && ss.UseQuestionAnswerChallenge;

                // Check if remember me is allowed
                bool remeberUserNameAndPasswordAllowed = ss.AllowRemeberUserNameAndPassword;

                // Check if we should pre-populate username from cookie
                bool rememberUserName = ss.RememberUserName;
                string rememberedUserName = null;

                // With RememberUserName on, the username is prefilled from the LoginUserName
                // cookie when one exists. Otherwise a replacement cookie dated one day in the past
                // is added, which makes the browser drop any stored copy.
                if (rememberUserName)
                {
                    var cookie = HttpContext.Current.Request.Cookies["LoginUserName"];
                    if (cookie != null)
                    {
                        rememberedUserName = cookie.Value;
                    }
                }
                else
                {
                    // Clear the cookie if RememberUserName is false
                    var cookie = new HttpCookie("LoginUserName");
                    cookie.HttpOnly = true;
                    cookie.SetSameSiteLax();
                    cookie.Expires = DateTime.Now.AddDays(-1);
                    HttpContext.Current.Response.Cookies.Add(cookie);
                }

                // Check if SSO is configured
                bool isSsoConfigured = false;
                try
                {
                    // SSO counts as configured only when the Saml2 section exists and has at least
                    // one identity provider. Any exception while reading the configuration leaves
                    // the value false.
                    var ssoSettings = Sustainsys.Saml2.Configuration.SustainsysSaml2Section.Current;
                    if (ssoSettings != null && ssoSettings.IdentityProviders.Count > 0)
                    {
                        isSsoConfigured = true;
                    }
                }
                catch
                {
                    // SSO not configured - this is normal
                }

                // SSO should be the default sign-in (preferred or only)
                bool isSsoPrimaryEffective = LoginLogoutSettings.IsSsoPrimaryEffective(ss.SsoPrimary, isSsoConfigured);

                LicenseStateDto licenseState = LicenseStateBuilder.Current();

                return Ok(new ApiResponse<object>(new
                {
                    ForgotPasswordEnabled = forgotPasswordEnabled,
                    RemeberUserNameAndPasswordAllowed = remeberUserNameAndPasswordAllowed,
                    IsSsoConfigured = isSsoConfigured,
                    IsSsoPrimaryEffective = isSsoPrimaryEffective,
                    LicenseState = licenseState,
                    RememberUserName = rememberUserName,
                    RememberedUserName = rememberedUserName
                }));
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite", 
                    Utility.ExceptionToEventLogString(ex), 
                    System.Diagnostics.EventLogEntryType.Error);
                    
                // On error every flag is false and the license state is null, so the page falls
                // back to a plain username and password form with no SSO button.
                return Ok(new ApiResponse<object>(new 
                { 
                    ForgotPasswordEnabled = false,
                    RemeberUserNameAndPasswordAllowed = false,
                    IsSsoConfigured = false,
                    IsSsoPrimaryEffective = false,
                    LicenseState = (LicenseStateDto)null,
                    RememberUserName = false,
                    RememberedUserName = (string)null
                }));
            }
        }

        /// <summary>
        /// Maps the registration service's view state to JSON, sending Mode as the enum name. On
        /// error it sends an editable Form-mode page with empty fields and default text, so the
        /// page can still be submitted.
        /// </summary>
        [HttpGet]
        [Route("registration")]
        public IHttpActionResult GetRegistration()
        {
            try
            {
                AppCode.RegistrationService.RegistrationViewState state =
                    AppCode.RegistrationService.GetState();
                return Ok(new ApiResponse<object>(new
                {
                    Mode = state.Mode.ToString(),
                    Headline = state.Headline,
                    BodyText = state.BodyText,
                    InfoMessage = state.InfoMessage,
                    ReadOnly = state.ReadOnly,
                    DeviceNotReady = state.DeviceNotReady,
                    Form = new
                    {
                        CompanyName = state.CompanyName,
                        ContactEmail = state.ContactEmail,
                        ContactPhone = state.ContactPhone
                    }
                }));
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite",
                    Utility.ExceptionToEventLogString(ex),
                    System.Diagnostics.EventLogEntryType.Error);
                return Ok(new ApiResponse<object>(new
                {
                    Mode = AppCode.RegistrationService.RegistrationMode.Form.ToString(),
                    Headline = "Welcome to Content Central",
                    BodyText = "Please tell us how to reach you. Your account team uses this to set up your license.",
                    InfoMessage = (string)null,
                    ReadOnly = false,
                    DeviceNotReady = false,
                    Form = new
                    {
                        CompanyName = string.Empty,
                        ContactEmail = string.Empty,
                        ContactPhone = string.Empty
                    }
                }));
            }
        }

        /// <summary>
        /// There is no try/catch here, so an exception from Submit reaches Web API unhandled. A
        /// null body is answered with the message ValidateInputs gives when all three fields are
        /// missing. A null ErrorMessage is sent as an empty string.
        /// </summary>
        [HttpPost]
        [Route("registration")]
        public IHttpActionResult PostRegistration([FromBody] RegistrationSubmitRequest request)
        {
            if (request == null)
            {
                return Ok(new ApiResponse<object>(new
                {
                    SaveSucceeded = false,
                    ErrorMessage = AppCode.RegistrationService.ValidateInputs(null, null, null)
                }));
            }

            AppCode.RegistrationService.SubmitResult result = AppCode.RegistrationService.Submit(
                request.CompanyName,
                request.ContactEmail,
                request.ContactPhone);
            return Ok(new ApiResponse<object>(new
            {
                SaveSucceeded = result.SaveSucceeded,
                ErrorMessage = result.ErrorMessage ?? string.Empty
            }));
        }

        [HttpGet]
        [Route("system-info")]
        public IHttpActionResult GetSystemInfo()
        {
            try
            {
                string version = $"v{TheSystem.GetVersion(3)}";
                string copyright = TheSystem.CopyrightHtml;
                
                return Ok(new ApiResponse<object>(new
                {
                    Version = version,
                    Copyright = copyright
                }));
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite", 
                    Utility.ExceptionToEventLogString(ex), 
                    System.Diagnostics.EventLogEntryType.Error);
                    
                return Ok(new ApiResponse<object>(new
                {
                    Version = "",
                    Copyright = ""
                }));
            }
        }

        /// <summary>
        /// Builds the SessionInfo that the Login, GetSession and CompleteMfaLogin replies carry. It
        /// writes LastActivity to the session as a side effect. Each optional setting is read
        /// inside its own try with a false default, so one failing setting does not stop the reply.
        /// Id.Value on a user without an id throws to the caller's catch.
        /// </summary>
        private SessionInfo GetSessionInfo(User user)
        {
            // Build list of permissions/areas the user has access to
            var permissions = new System.Collections.Generic.List<string>();
            
            // Check admin permissions
            if (user.IsAdministrator())
            {
                // Permission keys are plain strings the frontend checks: "admin" for
                // administrators, and "folderBrowser" with "search" added together below.
                permissions.Add("admin");
            }
            
            // Check catalog permissions (doc view -> folder browser & search)
            CatalogCollection userCatalogs = new CatalogCollection();
            userCatalogs.LoadCatalogsByMembershipAndOptionalPermission(user, "AllowDocView", true);
            // A single catalog that the user is a member of with AllowDocView is enough to enable
            // both the folder browser and search.
            if (userCatalogs.Count > 0)
            {
                permissions.Add("folderBrowser");
                permissions.Add("search");
            }
            
            // Build display name
            string displayName = $"{((Dravobex.ContentCentral.BusinessObjects.esUser)user).FirstName} {((Dravobex.ContentCentral.BusinessObjects.esUser)user).LastName}".Trim();
            if (string.IsNullOrEmpty(displayName))
            {
                displayName = ((Dravobex.ContentCentral.BusinessObjects.esUser)user).UserName;
            }

            // Calculate session remaining minutes
            HttpContext context = HttpContext.Current;
            // The 20-minute default is used only when there is no session; otherwise both values
            // come from Session.Timeout and LastActivity.
            int sessionTimeout = 20; // default
            int sessionRemaining = sessionTimeout; // default full session

            if (context?.Session != null)
            {
                sessionTimeout = context.Session.Timeout;

                // Track last activity time
                object lastActivityObj = context.Session["LastActivity"];
                if (lastActivityObj is DateTime lastActivity)
                {
                    // The elapsed minutes are truncated and the result is floored at zero. With a
                    // 20-minute timeout: 7.9 minutes since activity gives 7, so 13 minutes remain;
                    // 25 minutes since activity gives Math.Max(0, -5), which is 0.
                    int minutesSinceActivity = (int)(DateTime.Now - lastActivity).TotalMinutes;
                    sessionRemaining = Math.Max(0, sessionTimeout - minutesSinceActivity);
                }
                else
                {
                    sessionRemaining = sessionTimeout; // full session if just logged in
                }

                // Update last activity time
                context.Session["LastActivity"] = DateTime.Now;
            }

            // Get user options for expired UI preference
            Dravobex.ContentCentral.BusinessObjects.UserOptions userOptions = new Dravobex.ContentCentral.BusinessObjects.UserOptions();
            // The load's return value is not used. A missing row leaves UseClassicMode null, which
            // GetValueOrDefault turns into false.
            userOptions.LoadByPrimaryKey(((Dravobex.ContentCentral.BusinessObjects.esUser)user).Id.Value);
            bool useClassicMode = userOptions.UseClassicMode.GetValueOrDefault();
            bool openDocsInNewTab = userOptions.OpenDocumentsInNewTab;

            // Determine React UI preference from configuration setting
            bool reactUIDefault = true;

            // First check app settings
            string reactUIDefaultSetting = System.Configuration.ConfigurationManager.AppSettings["ReactUIDefault"];
            if (!string.IsNullOrEmpty(reactUIDefaultSetting))
            {
                // A missing or empty setting keeps the default true. "False" parses to false. An
                // unparseable value such as "yes" makes TryParse fail and set its out argument to
                // false, so that also gives false.
                bool.TryParse(reactUIDefaultSetting, out reactUIDefault);
            }

            // Load LoginLogoutSettings for logout timer settings
            LoginLogoutSettings loginLogoutSettings = new LoginLogoutSettings();
            int inactivityLogoutMinutes = loginLogoutSettings.LogoutTimerDelayInMinutes;

            // Validate the logout timer delay
            if (inactivityLogoutMinutes < 0)
            {
                // Negative delays are clamped to 0; zero and positive values are passed through
                // unchanged.
                inactivityLogoutMinutes = 0;
            }

            // Check if email server is configured
            bool emailServerConfigured = false;
            try
            {
                Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.MailSettings mailSettings =
                    new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.MailSettings();
                // Email server presence is read inside its own try; an exception leaves
                // EmailServerConfigured false.
                emailServerConfigured = mailSettings.EmailServerIsDefined;
            }
            catch
            {
                // If settings not available, assume email server not configured
            }

            // Check user preference for table view vs card view
            bool useTableView = false;
            try
            {
                Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.GridSettings gridSettings =
                    new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.GridSettings();
                // The table-versus-card choice comes from GridSettings, not from a per-user
                // option, and falls back to false on error.
                useTableView = gridSettings.UseTableViewInsteadOfCardView;
            }
            catch
            {
                // Default to false if settings not available
            }

            // Check if user has AllowRetentionOverride permission for any catalog
            bool canAccessRetentionPolicies = false;
            try
            {
                Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.FolderSettings folderSettings =
                    new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.FolderSettings();
                // The permission check goes by document type, with FolderSettings' created-by flag
                // passed through. Any exception leaves the retention-policy access false.
                canAccessRetentionPolicies = user.HasSpecifiedPermissionForAnyDocType(
                    "AllowRetentionOverride",
                    folderSettings.CheckCreatedByWhenLoadingCatalogList);
            }
            catch
            {
                // Default to false if permission check fails
            }

            // Check if CatalogAdmin users can only access Catalog Manager for catalogs they are members of
            bool limitCatalogAdminCatalogAccessByCatalogMembership = false;
            try
            {
                // Read inside its own try, so a settings failure gives false instead of breaking
                // session info.
                limitCatalogAdminCatalogAccessByCatalogMembership =
                    new AdminPermissionSettings().LimitCatalogAdminCatalogAccessByCatalogMembership;
            }
            catch
            {
                // Default to false if permission check fails
            }

            // Whether the first-run guided tour is turned off.
            bool disableFirstRunGuidedTour = false;
            try
            {
                // A settings failure leaves the tour enabled.
                disableFirstRunGuidedTour = new UserSettings().DisableFirstRunGuidedTour;
            }
            catch
            {
                // Default to false: the guided tour runs unless explicitly disabled.
            }

            // RequiresSecurityAnswers, IsMfaSetupRequired and GetCatalogBrowserNameOverride are
            // evaluated while this object is built. LicenseState is taken fresh from
            // LicenseStateBuilder for every reply.
            return new SessionInfo
            {
                Authenticated = true,
                UserId = ((Dravobex.ContentCentral.BusinessObjects.esUser)user).Id.Value.ToString(),
                UserName = ((Dravobex.ContentCentral.BusinessObjects.esUser)user).UserName,
                DisplayName = displayName,
                IsAdmin = user.IsAdministrator(),
                IsGuest = user.IsGuest,
                CanShowAdminNavButton = user.HasPermissionForAdminButton,
                CanAccessRetentionPolicies = canAccessRetentionPolicies,
                Permissions = permissions,
                SessionTimeoutMinutes = sessionTimeout,
                SessionRemainingMinutes = sessionRemaining,
                UseClassicMode = useClassicMode,
                ReactUIDefault = reactUIDefault,
                UseGridTableViewInsteadOfCardView = useTableView,
                InactivityLogoutMinutes = inactivityLogoutMinutes,
                EmailServerConfigured = emailServerConfigured,
                RequiresSecurityAnswers = RequiresSecurityAnswers(user),
                MfaSetupRequired = IsMfaSetupRequired(),
                CatalogBrowserNameOverride = GetCatalogBrowserNameOverride(),
                LimitCatalogAdminCatalogAccessByCatalogMembership = limitCatalogAdminCatalogAccessByCatalogMembership,
                LicenseState = LicenseStateBuilder.Current(),
                DisableFirstRunGuidedTour = disableFirstRunGuidedTour,
                OpenDocumentsInNewTab = openDocsInNewTab
            };
        }

        /// <summary>
        /// Returns true only when forgot-password through security questions is enabled and the
        /// user does not yet have the required answers stored. It returns false for a null user or
        /// a user without an id, and whenever either setting is off.
        /// </summary>
        private bool RequiresSecurityAnswers(User user)
        {
            if (user == null || !user.Id.HasValue)
            {
                return false;
            }

            LoginLogoutSettings ss = new LoginLogoutSettings();
            if (!ss.AllowForgottenPasswordHandler || !ss.UseQuestionAnswerChallenge)
            {
                return false;
            }

            return !UserChallengeItem.UserHasRequiredAnswers(user.Id.Value);
        }

        /// <summary>
        /// Expires CC_UseClassicUI by adding an empty cookie with a past expiry. A browser replaces
        /// a cookie only when the name and path match, so the path is the application path, falling
        /// back to "/". HttpOnly stays false to match a cookie that script can read. With no
        /// HttpContext the method does nothing.
        /// </summary>
        private void ClearClassicUICookie()
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return;
            }

            var cookie = new HttpCookie("CC_UseClassicUI")
            {
                Path = context.Request.ApplicationPath ?? "/",
                HttpOnly = false,
                Secure = context.Request.IsSecureConnection,
                Value = "",
                Expires = DateTime.UtcNow.AddDays(-1)
            };

            context.Response.Cookies.Add(cookie);
        }

        /// <summary>
        /// Offers every QuestionType value, with Id being the enum's integer value.
        /// SaveSecurityQuestionAnswers later casts these integers back to QuestionType.
        /// </summary>
        [HttpGet]
        [Route("security-questions/options")]
        [SessionAuthFilter(AllowWhenMfaSetupPending = true)]
        public IHttpActionResult GetSecurityQuestionOptions()
        {
            try
            {
                var questionTypes = Enum.GetValues(typeof(UserChallengeItem.QuestionType))
                    .Cast<UserChallengeItem.QuestionType>();

                var options = questionTypes.Select(q => new
                {
                    Id = (int)q,
                    Text = GetSecurityQuestionText(q)
                }).ToList();

                return Ok(new ApiResponse<object>(new
                {
                    Options = options
                }));
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite",
                    Utility.ExceptionToEventLogString(ex),
                    System.Diagnostics.EventLogEntryType.Error);

                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("An error occurred loading security questions."));
            }
        }

        /// <summary>
        /// The checks run in this order: the answer count, the session user, that every answer is
        /// present, the answer length, and that the questions are distinct. All of them pass before
        /// anything is deleted, so a rejected request leaves the stored answers unchanged.
        /// </summary>
        [HttpPost]
        [Route("security-questions/setup")]
        [SessionAuthFilter(AllowWhenMfaSetupPending = true)]
        public IHttpActionResult SaveSecurityQuestionAnswers([FromBody] SecurityAnswersRequest request)
        {
            try
            {
                // The count must equal UserChallengeItem._requiredAnswers exactly, so both fewer
                // and more answers are rejected.
                if (request == null || request.Answers == null || request.Answers.Count != UserChallengeItem._requiredAnswers)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("Exactly three security answers are required."));
                }

                HttpContext context = HttpContext.Current;
                Guid? userId = Authentication.GetAuthenticatedUser_Id(context);
                if (!userId.HasValue)
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("User is not authenticated."));
                }

                // Null entries, question ids of zero or below, and blank answers are all rejected
                // before the length rule is applied.
                if (request.Answers.Any(a => a == null || a.QuestionId <= 0 || string.IsNullOrWhiteSpace(a.Answer)))
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("All questions and answers are required."));
                }

                if (request.Answers.Any(a => !UserChallengeItem.IsAnswerLengthAcceptable(a.Answer)))
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest($"Each security answer must contain between {UserChallengeItem.MinAnswerCharacters} and {UserChallengeItem.MaxAnswerCharacters} letters or numbers."));
                }

                // Duplicates are caught by counting distinct ids. For example, ids [4, 4, 7] give
                // 2 distinct values, which is not the required number, so the request is rejected.
                var distinctQuestions = request.Answers.Select(a => a.QuestionId).Distinct().Count();
                if (distinctQuestions != UserChallengeItem._requiredAnswers)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("You must select three different questions."));
                }

                // Existing answers are deleted before the new ones are added, so the user ends up
                // with exactly the submitted set. Each answer gets its 1-based position and is
                // stored with surrounding whitespace trimmed.
                UserChallengeItem.DeleteAllForUser(userId.Value);

                for (int i = 0; i < request.Answers.Count; i++)
                {
                    SecurityAnswer answer = request.Answers[i];
                    UserChallengeItem.AddForUser(
                        userId.Value,
                        i + 1,
                        (UserChallengeItem.QuestionType)answer.QuestionId,
                        answer.Answer.Trim());
                }

                return Ok(new ApiResponse<object>(new { Success = true }));
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite",
                    Utility.ExceptionToEventLogString(ex),
                    System.Diagnostics.EventLogEntryType.Error);

                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("An error occurred saving security answers."));
            }
        }

        /// <summary>
        /// The first step of forgot-password; it needs no session user. It returns the user's
        /// stored questions and records in the session which account is being challenged, which
        /// ValidateSecurityAnswers then reads back.
        /// </summary>
        [HttpPost]
        [Route("forgot-password/questions")]
        public IHttpActionResult GetSecurityQuestions([FromBody] ForgotPasswordRequest request)
        {
            try
            {
                LoginLogoutSettings ss = new LoginLogoutSettings();
                if (!ss.AllowForgottenPasswordHandler || !ss.UseQuestionAnswerChallenge)
                {
                    return Content(HttpStatusCode.Forbidden,
                        ApiErrorResponse.Forbidden("Forgot password feature is not enabled."));
                }

                if (request == null || string.IsNullOrWhiteSpace(request.Username))
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("Username is required."));
                }

                string domainName = string.Empty;
                if (!string.IsNullOrEmpty(request.Domain) && request.Domain != Guid.Empty.ToString())
                {
                    if (Guid.TryParse(request.Domain, out Guid domainId))
                    {
                        domainName = ActiveDirectoryDomain.GetName(domainId);
                    }
                    else
                    {
                        domainName = request.Domain;
                    }
                }

                User user = new User();
                Guid challengedUserId = Guid.Empty;
                // The domain is resolved the same way as in Login. For an unknown user,
                // challengedUserId stays Guid.Empty and no password-change rule is applied.
                bool userExists = user.LoadByOptionalDomainAndUsername(domainName, request.Username);
                if (userExists)
                {
                    challengedUserId = user.Id.Value;

                    // The AD password check must mirror User.Authenticate's, which treats a null flag as true,
                    // otherwise forgot-password refuses to run before login can challenge the same account.
                    if (!user.AllowChangePassword.GetValueOrDefault(true))
                    {
                        // Only an explicit false blocks the flow. A null flag counts as allowed.
                        return Content(HttpStatusCode.Forbidden,
                            ApiErrorResponse.Forbidden("Password changes are not allowed for this account. Please contact your administrator."));
                    }
                }

                List<object> questions = new List<object>();
                UserChallengeItemCollection userChallengeItems = new UserChallengeItemCollection();
                // The first _requiredAnswers stored questions are returned in collection order.
                // For an unknown user, or one with too few stored answers, the three fixed
                // questions below are returned instead, so the reply has the same shape in every
                // case.
                if (userExists && userChallengeItems.LoadAllForUser(challengedUserId) &&
                    userChallengeItems.Count >= UserChallengeItem._requiredAnswers)
                {
                    for (int i = 0; i < UserChallengeItem._requiredAnswers; i++)
                    {
                        UserChallengeItem challengeItem = userChallengeItems[i];
                        questions.Add(new
                        {
                            Id = (int)challengeItem.Question,
                            Text = GetSecurityQuestionText(challengeItem.Question)
                        });
                    }
                }
                else
                {
                    questions.Add(new
                    {
                        Id = (int)UserChallengeItem.QuestionType.FirstJobCity,
                        Text = GetSecurityQuestionText(UserChallengeItem.QuestionType.FirstJobCity)
                    });
                    questions.Add(new
                    {
                        Id = (int)UserChallengeItem.QuestionType.ParentsMetInCity,
                        Text = GetSecurityQuestionText(UserChallengeItem.QuestionType.ParentsMetInCity)
                    });
                    questions.Add(new
                    {
                        Id = (int)UserChallengeItem.QuestionType.ThirdGradeTeacher,
                        Text = GetSecurityQuestionText(UserChallengeItem.QuestionType.ThirdGradeTeacher)
                    });
                }

                HttpContext context = HttpContext.Current;
                // These keys link this call to ValidateSecurityAnswers, which reads only
                // ForgotPassword_UserId. For an unknown user that id is Guid.Empty, and the
                // validate step then finds too few challenge items and gives the generic
                // incorrect-answers reply.
                context.Session["ForgotPassword_UserId"] = challengedUserId;
                context.Session["ForgotPassword_Domain"] = domainName;
                context.Session["ForgotPassword_Username"] = request.Username;

                return Ok(new ApiResponse<object>(new { Questions = questions }));
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite",
                    Utility.ExceptionToEventLogString(ex),
                    System.Diagnostics.EventLogEntryType.Error);

                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("An error occurred processing your request."));
            }
        }

        /// <summary>
        /// The second step of forgot-password. It compares the submitted question set with the
        /// stored one and then checks each answer. On success it logs the user in (unless MFA is
        /// enabled), clears the ForgotPassword_* keys and sends the client to the password tab of
        /// the options page in reset mode.
        /// </summary>
        [HttpPost]
        [Route("forgot-password/validate")]
        public IHttpActionResult ValidateSecurityAnswers([FromBody] SecurityAnswersRequest request)
        {
            try
            {
                LoginLogoutSettings ss = new LoginLogoutSettings();
                if (!ss.AllowForgottenPasswordHandler || !ss.UseQuestionAnswerChallenge)
                {
                    return Content(HttpStatusCode.Forbidden,
                        ApiErrorResponse.Forbidden("Forgot password feature is not enabled."));
                }

                // Exactly 3 answers must be posted.
                if (request == null || request.Answers == null || request.Answers.Count != 3)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("Three answers are required."));
                }

                HttpContext context = HttpContext.Current;
                object userIdObj = context.Session["ForgotPassword_UserId"];
                // A missing user id means GetSecurityQuestions has not run in this session or the
                // session has been reset. The cast below relies on that method having stored a
                // Guid.
                if (userIdObj == null)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("Session expired. Please start over."));
                }

                Guid userId = (Guid)userIdObj;

                UserChallengeItemCollection userChallengeItems = new UserChallengeItemCollection();
                // Every mismatch from here on gets the same "One or more answers are incorrect"
                // reply, whether no answers are stored, the question set differs or an answer is
                // wrong.
                if (!userChallengeItems.LoadAllForUser(userId) || userChallengeItems.Count < UserChallengeItem._requiredAnswers)
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("One or more answers are incorrect."));
                }

                HashSet<int> dbQuestionIds = new HashSet<int>();
                for (int i = 0; i < UserChallengeItem._requiredAnswers; i++)
                {
                    dbQuestionIds.Add((int)userChallengeItems[i].Question);
                }

                HashSet<int> submittedQuestionIds = new HashSet<int>();
                foreach (var submittedAnswer in request.Answers)
                {
                    submittedQuestionIds.Add(submittedAnswer.QuestionId);
                }

                // The submitted ids must be distinct and must equal the stored set, in any order.
                // For example, with stored {2, 5, 8}, posting [8, 2, 5] passes, while [2, 2, 5]
                // gives a set of 2 against 3 answers and is rejected.
                if (submittedQuestionIds.Count != request.Answers.Count ||
                    !submittedQuestionIds.SetEquals(dbQuestionIds))
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("One or more answers are incorrect."));
                }

                bool allPassed = true;
                // Stops at the first blank or failing answer. AnswerPasses checks each answer
                // against the stored answer for that question id.
                foreach (var answer in request.Answers)
                {
                    if (string.IsNullOrWhiteSpace(answer.Answer))
                    {
                        allPassed = false;
                        break;
                    }

                    if (!UserChallengeItem.AnswerPasses(userId, answer.QuestionId, answer.Answer))
                    {
                        allPassed = false;
                        break;
                    }
                }

                if (!allPassed)
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("One or more answers are incorrect."));
                }

                User user = new User();
                if (!user.LoadByPrimaryKey(userId))
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("User not found."));
                }

                // The MFA check comes after the answers have passed and before LoginUser, so an
                // MFA-enabled account is never logged in through this flow.
                if (user.IsMfaEnabled)
                {
                    // Security-question identity is not a real password entry, so the app must NOT be
                    // marked as legitimately logged in.
                    return Content(HttpStatusCode.Forbidden,
                        ApiErrorResponse.Forbidden("Your account has multi-factor authentication enabled. Please use your authenticator app to sign in, or contact your administrator to reset MFA."));
                }

                // The last argument here is false, while Login and CompleteMfaLogin pass true.
                Authentication.LoginUser(user, false, false, false, null, false);
                Authentication.CheckAndSetLanguageCookie(context, user);

                LoginLogoutSettings loginLogoutSettings = new LoginLogoutSettings();
                if (loginLogoutSettings.MfaRequired && !user.IsMfaEnabled)
                {
                    context.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
                }

                // Removing the keys means a second validate call in this session finds no user id
                // and must start again from the questions step.
                context.Session.Remove("ForgotPassword_UserId");
                context.Session.Remove("ForgotPassword_Domain");
                context.Session.Remove("ForgotPassword_Username");

                // IsResetPasswordFlow is not read in this class. RedirectUrl is app-relative
                // ("~/...") and is returned unresolved.
                context.Session["IsResetPasswordFlow"] = true;

                return Ok(new ApiResponse<object>(new
                {
                    Success = true,
                    RedirectUrl = "~/User/Options.aspx?tab=password&resetMode=1",
                    Message = "Security questions verified. You will be redirected to change your password."
                }));
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite",
                    Utility.ExceptionToEventLogString(ex),
                    System.Diagnostics.EventLogEntryType.Error);

                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("An error occurred processing your request."));
            }
        }

        /// <summary>
        /// Maps each question to its localized resource text. A value without a case here falls
        /// back to the enum name, so a newly added QuestionType still shows something.
        /// </summary>
        private string GetSecurityQuestionText(UserChallengeItem.QuestionType questionType)
        {
            switch (questionType)
            {
                case UserChallengeItem.QuestionType.ThirdGradeTeacher:
                    return Dravobex.ContentCentral.WebUI.Properties.Resources.UserChallengeItem_QuestionType_ThirdGradeTeacher;
                case UserChallengeItem.QuestionType.ChildhoodHero:
                    return Dravobex.ContentCentral.WebUI.Properties.Resources.UserChallengeItem_QuestionType_ChildhoodHero;
                case UserChallengeItem.QuestionType.JohnsMiddleName:
                    return Dravobex.ContentCentral.WebUI.Properties.Resources.UserChallengeItem_QuestionType_JohnsMiddleName;
                case UserChallengeItem.QuestionType.FirstStuffedAnimalName:
                    return Dravobex.ContentCentral.WebUI.Properties.Resources.UserChallengeItem_QuestionType_FirstStuffedAnimalName;
                case UserChallengeItem.QuestionType.FirstJobCity:
                    return Dravobex.ContentCentral.WebUI.Properties.Resources.UserChallengeItem_QuestionType_FirstJobCity;
                case UserChallengeItem.QuestionType.FirstKissName:
                    return Dravobex.ContentCentral.WebUI.Properties.Resources.UserChallengeItem_QuestionType_FirstKissName;
                case UserChallengeItem.QuestionType.FavoriteChildhoodFriend:
                    return Dravobex.ContentCentral.WebUI.Properties.Resources.UserChallengeItem_QuestionType_FavoriteChildhoodFriend;
                case UserChallengeItem.QuestionType.ParentsMetInCity:
                    return Dravobex.ContentCentral.WebUI.Properties.Resources.UserChallengeItem_QuestionType_ParentsMetInCity;
                case UserChallengeItem.QuestionType.NineElevenLocation:
                    return Dravobex.ContentCentral.WebUI.Properties.Resources.UserChallengeItem_QuestionType_NineElevenLocation;
                case UserChallengeItem.QuestionType.SpouseMetInCity:
                    return Dravobex.ContentCentral.WebUI.Properties.Resources.UserChallengeItem_QuestionType_SpouseMetInCity;
                default:
                    return questionType.ToString();
            }
        }

        /// <summary>
        /// Returns the active theme's colours and logo URL, or three nulls when no theme is set,
        /// the theme cannot be loaded or an error occurs. The frontend then keeps its own styling.
        /// </summary>
        [HttpGet]
        [Route("theme")]
        public IHttpActionResult GetTheme()
        {
            try
            {
                ActiveThemev7 setting = new ActiveThemev7();
                Guid? themeId = setting.Themev7Id;
                if (themeId == null)
                {
                    return Ok(new ApiResponse<object>(new
                    {
                        PrimaryColor = (string)null,
                        AccentColor = (string)null,
                        LogoUrl = (string)null
                    }));
                }

                UIThemev7 theme = new UIThemev7();
                if (!theme.LoadByPrimaryKey(themeId.Value))
                {
                    return Ok(new ApiResponse<object>(new
                    {
                        PrimaryColor = (string)null,
                        AccentColor = (string)null,
                        LogoUrl = (string)null
                    }));
                }

                string logoUrl = null;
                try
                {
                    // Prefer the full app name/prominent row (GeneralLogo); fall back to the logo-only
                    // row (MainMenuLogo) so the wordmark doesn't duplicate into the header.
                    string[] logoImageNames = new[] { "GeneralLogo", "MainMenuLogo" };
                    // Stops at the first image name that yields a non-empty value. When neither
                    // does, logoUrl stays null while the colours are still returned.
                    foreach (string logoImageName in logoImageNames)
                    {
                        string raw = theme.GetImage(logoImageName, HttpContext.Current);
                        if (string.IsNullOrEmpty(raw)) continue;

                        // Only the path part goes through VirtualPathUtility.ToAbsolute, and the
                        // query string is appended unchanged. For example, "~/img/logo.png?v=2"
                        // under the application path "/cc" becomes "/cc/img/logo.png?v=2".
                        int qmark = raw.IndexOf('?');
                        string pathPart = qmark >= 0 ? raw.Substring(0, qmark) : raw;
                        string queryPart = qmark >= 0 ? raw.Substring(qmark) : string.Empty;
                        logoUrl = VirtualPathUtility.ToAbsolute(pathPart) + queryPart;
                        break;
                    }
                }
                catch
                {
                }

                // An included theme always carries a primary colour value (it was saved with one).
                // Only suppress colour when no theme is active, so an included theme is applied as-is.
                return Ok(new ApiResponse<object>(new
                {
                    PrimaryColor = theme.General.PrimaryColor,
                    AccentColor = theme.General.AccentColor,
                    LogoUrl = logoUrl
                }));
            }
            catch (Exception ex)
            {
                // The log entry uses the exception's ToString through concatenation, not
                // Utility.ExceptionToEventLogString as elsewhere in this class.
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite",
                    "Error loading theme: " + ex,
                    System.Diagnostics.EventLogEntryType.Error);

                return Ok(new ApiResponse<object>(new
                {
                    PrimaryColor = (string)null,
                    AccentColor = (string)null,
                    LogoUrl = (string)null
                }));
            }
        }

        /// <summary>
        /// Completes a pending MFA login with a code from the authenticator app. It needs a
        /// PendingMfaLogin in this session created by Login, a user that still matches it and MFA
        /// still enabled on that user. A wrong code keeps the pending login so the user can retry.
        /// </summary>
        [HttpPost]
        [Route("mfa/verify")]
        public IHttpActionResult MfaVerify([FromBody] MfaVerifyRequest request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.Code))
            {
                return Content(HttpStatusCode.BadRequest,
                    ApiErrorResponse.BadRequest("Please enter your authentication code."));
            }

            try
            {
                HttpContext context = HttpContext.Current;
                PendingMfaLogin pendingMfa = PendingMfaLogin.Read(context.Session, DateTime.UtcNow);
                if (pendingMfa == null)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("No pending MFA verification. Please log in again."));
                }

                User user = new User();
                // If the user is gone or no longer matches, the pending login is cleared, so the
                // user must start again from Login.
                if (!user.LoadByPrimaryKey(pendingMfa.UserId) || !pendingMfa.Matches(user))
                {
                    PendingMfaLogin.Clear(context.Session);
                    return UnauthorizedJson("Please sign in again before verifying MFA.");
                }

                // Unlike the mismatch case above, this reply leaves the pending login in place.
                if (!user.IsMfaEnabled)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("MFA is not enabled for this user."));
                }

                string encryptedSecret = user.MfaSecret;
                string secret = MfaEncryption.Decrypt(encryptedSecret);
                // The stored secret is decrypted for each check; only the encrypted form is kept
                // on the user.
                bool isValid = TotpService.VerifyCode(secret, request.Code);

                if (!isValid)
                {
                    // The failure is recorded with a null domain, the user's DomainUserName and
                    // the user object, under "MfaFail".
                    Authentication.RecordRejectedLogin(context, null,
                        user.DomainUserName, "MfaFail", user, "Login", true);
                    return UnauthorizedJson("Invalid authentication code. Please try again.");
                }

                return CompleteMfaLogin(context, user, request.RememberLogin);
            }
            catch (Exception ex)
            {
                try
                {
                    System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite",
                        Utility.ExceptionToEventLogString(ex),
                        System.Diagnostics.EventLogEntryType.Error);
                }
                catch
                {
                    // Ignore logging errors
                }

                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("An error occurred during MFA verification."));
            }
        }

        /// <summary>
        /// Completes a pending MFA login with a recovery code instead of an app code. The same
        /// pending-login and MFA-enabled checks as MfaVerify apply. On a match, MFA is turned off
        /// for the user before sign-in finishes.
        /// </summary>
        [HttpPost]
        [Route("mfa/verify-recovery")]
        public IHttpActionResult MfaVerifyRecovery([FromBody] MfaRecoveryRequest request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.RecoveryCode))
            {
                return Content(HttpStatusCode.BadRequest,
                    ApiErrorResponse.BadRequest("Please enter a recovery code."));
            }

            try
            {
                HttpContext context = HttpContext.Current;
                PendingMfaLogin pendingMfa = PendingMfaLogin.Read(context.Session, DateTime.UtcNow);
                if (pendingMfa == null)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("No pending MFA verification. Please log in again."));
                }

                User user = new User();
                if (!user.LoadByPrimaryKey(pendingMfa.UserId) || !pendingMfa.Matches(user))
                {
                    PendingMfaLogin.Clear(context.Session);
                    return UnauthorizedJson("Please sign in again before verifying MFA.");
                }

                if (!user.IsMfaEnabled)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("MFA is not enabled for this user."));
                }

                string[] hashedCodes = user.GetHashedRecoveryCodes();
                // A negative index means no stored hash matched. The matched index itself is not
                // used beyond that test.
                int matchedIndex = RecoveryCodeService.VerifyRecoveryCode(request.RecoveryCode, hashedCodes);

                if (matchedIndex < 0)
                {
                    Authentication.RecordRejectedLogin(context, null,
                        user.DomainUserName, "MfaRecv", user, "Login", true);
                    return UnauthorizedJson("Invalid recovery code.");
                }

                // A recovery code proves the authenticator app is lost, so MFA is disabled entirely —
                // matching the admin-forced disable. The user then signs in with the recovery code and
                // is prompted to set MFA back up, exactly like an administrator disabling MFA.
                user.DisableMfa();
                // The user is saved before CompleteMfaLogin runs. If completing the login then
                // throws, MFA has already been disabled.
                user.Save();

                LoginLogoutSettings ss = new LoginLogoutSettings();
                // With MFA required by policy, the user is flagged to enrol again right after this
                // sign-in; without the policy, the user simply continues with MFA off.
                if (ss.MfaRequired)
                {
                    context.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
                }

                return CompleteMfaLogin(context, user, request.RememberLogin);
            }
            catch (Exception ex)
            {
                try
                {
                    System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite",
                        Utility.ExceptionToEventLogString(ex),
                        System.Diagnostics.EventLogEntryType.Error);
                }
                catch
                {
                    // Ignore logging errors
                }

                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("An error occurred during recovery code verification."));
            }
        }

        /// <summary>
        /// The shared finish for both MFA verify paths. It combines the remember-me flags, clears
        /// the pending login, marks the password as verified, sets up remember-me, logs the user
        /// in, sets the language cookie, clears the classic-UI cookie and returns SessionInfo.
        /// </summary>
        private IHttpActionResult CompleteMfaLogin(HttpContext context, User user, bool rememberLogin)
        {
            // "Keep me logged in" may come from this request or from the session. Either one counts.
            bool applyKeepMeLoggedIn = rememberLogin;
            // The session value counts only when it is a bool. For example, a request with
            // RememberLogin false and a stored true gives true, because the two are combined with
            // OR.
            object pendingRemember = context.Session["MfaPending_KeepLoggedIn"];
            if (pendingRemember is bool pendingRememberBool)
            {
                applyKeepMeLoggedIn |= pendingRememberBool;
            }

            // The pending login must be cleared before the reply, otherwise GetSession would keep
            // returning MfaRequired for a user who is now logged in.
            PendingMfaLogin.Clear(context.Session);

            context.Session[WebSessionKeys.WebSession_PasswordVerified_bool] = true;

            LoginLogoutSettings ss = new LoginLogoutSettings();
            // As in Login, remember-me also requires AllowRemeberUserNameAndPassword; with the
            // setting off, both flags are ignored.
            if (applyKeepMeLoggedIn && ss.AllowRemeberUserNameAndPassword)
            {
                Authentication.CreateNewRememberLoginRecordAndCookieForUser(context, ((Dravobex.ContentCentral.BusinessObjects.esUser)user).Id.Value, null);
                context.Session[WebSessionKeys.WebSession_KeepLoggedIn_bool] = true;
            }

            Authentication.LoginUser(user, false, false, false, null, true);
            Authentication.CheckAndSetLanguageCookie(context, user);
            ClearClassicUICookie();

            return Ok(new ApiResponse<SessionInfo>(GetSessionInfo(user)));
        }

        /// <summary>
        /// Reports whether the signed-in user has MFA, whether policy requires it and when it was
        /// enabled. It stays reachable while enrolment is pending, so the setup page can load.
        /// </summary>
        [HttpGet]
        [Route("mfa/status")]
        [SessionAuthFilter(AllowWhenMfaSetupPending = true)]
        public IHttpActionResult GetMfaStatus()
        {
            try
            {
                User user = GetAuthenticatedUser();
                if (user == null)
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("Not authenticated."));
                }

                LoginLogoutSettings ss = new LoginLogoutSettings();

                return Ok(new ApiResponse<object>(new
                {
                    IsMfaEnabled = user.IsMfaEnabled,
                    MfaRequired = ss.MfaRequired,
                    MfaEnabledUtc = user.MfaEnabledUtc
                }));
            }
            catch (Exception ex)
            {
                LogError("Error getting MFA status", ex);
                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("An error occurred loading MFA status."));
            }
        }

        /// <summary>
        /// The first step of enrolment: generates a new secret and a QR code for it and keeps the
        /// plain secret in the session under MfaSetup_Secret until MfaEnable confirms a code.
        /// Calling it again overwrites the stored secret, so only the latest QR code will verify.
        /// An already enrolled user is refused.
        /// </summary>
        [HttpPost]
        [Route("mfa/setup")]
        [SessionAuthFilter(AllowWhenMfaSetupPending = true)]
        public IHttpActionResult MfaSetup()
        {
            try
            {
                User user = GetAuthenticatedUser();
                if (user == null)
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("Not authenticated."));
                }

                if (user.IsMfaEnabled)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("MFA is already enabled. Disable it first before setting up again."));
                }

                string username = ((Dravobex.ContentCentral.BusinessObjects.esUser)user).UserName;
                var (plainSecret, uri) = TotpService.GenerateSecret(username, "ContentCentral");
                string encryptedQrCode = QrCodeHelper.GenerateQrCodeDataUri(uri, 8);

                HttpContext context = HttpContext.Current;
                context.Session["MfaSetup_Secret"] = plainSecret;

                // The secret is also returned as text, for entering into an authenticator app
                // without scanning the code.
                return Ok(new ApiResponse<object>(new
                {
                    QrCode = encryptedQrCode,
                    Secret = plainSecret
                }));
            }
            catch (Exception ex)
            {
                LogError("Error during MFA setup", ex);
                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("An error occurred during MFA setup."));
            }
        }

        /// <summary>
        /// The second step of enrolment. A code must verify against the session-held secret before
        /// anything is saved. Only then are the secret encrypted, recovery codes created and
        /// hashed, the user saved, and both the setup secret and the setup-required flag removed.
        /// </summary>
        [HttpPost]
        [Route("mfa/enable")]
        [SessionAuthFilter(AllowWhenMfaSetupPending = true)]
        public IHttpActionResult MfaEnable([FromBody] MfaVerifyRequest request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.Code))
            {
                return Content(HttpStatusCode.BadRequest,
                    ApiErrorResponse.BadRequest("Please enter your authentication code."));
            }

            try
            {
                User user = GetAuthenticatedUser();
                if (user == null)
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("Not authenticated."));
                }

                if (user.IsMfaEnabled)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("MFA is already enabled."));
                }

                HttpContext context = HttpContext.Current;
                string secret = context.Session["MfaSetup_Secret"] as string;

                // With no session secret, MfaSetup has not run in this session or the secret has
                // already been consumed by a successful enable.
                if (string.IsNullOrEmpty(secret))
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("No pending MFA setup. Please start setup again."));
                }

                bool isValid = TotpService.VerifyCode(secret, request.Code);

                if (!isValid)
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("Invalid authentication code. Please try again."));
                }

                // The plain recovery codes exist only in this reply; only their hashes are stored
                // on the user.
                string[] plainRecoveryCodes = RecoveryCodeService.GenerateRecoveryCodes();
                string[] hashedRecoveryCodes = RecoveryCodeService.HashRecoveryCodes(plainRecoveryCodes);

                string encryptedSecret = MfaEncryption.Encrypt(secret);
                user.EnableMfa(encryptedSecret, hashedRecoveryCodes);
                user.Save();

                // The user has now satisfied a required MFA enrolment. Clear the pending-setup flag
                // so the SessionAuthFilter stops redirecting even on filtered endpoints (e.g.
                // AuthController.Logout) and admins can navigate normally.
                context.Session.Remove("MfaSetup_Secret");
                context.Session.Remove(WebSessionKeys.WebSession_MfaSetupRequired_bool);

                return Ok(new ApiResponse<object>(new
                {
                    Success = true,
                    RecoveryCodes = plainRecoveryCodes
                }));
            }
            catch (Exception ex)
            {
                LogError("Error enabling MFA", ex);
                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("An error occurred enabling MFA."));
            }
        }

        /// <summary>
        /// Turning MFA off requires a valid current code. The plain SessionAuthFilter is used here,
        /// without AllowWhenMfaSetupPending.
        /// </summary>
        [HttpPost]
        [Route("mfa/disable")]
        [SessionAuthFilter]
        public IHttpActionResult MfaDisable([FromBody] MfaVerifyRequest request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.Code))
            {
                return Content(HttpStatusCode.BadRequest,
                    ApiErrorResponse.BadRequest("Please enter your authentication code."));
            }

            try
            {
                User user = GetAuthenticatedUser();
                if (user == null)
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("Not authenticated."));
                }

                if (!user.IsMfaEnabled)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("MFA is not enabled."));
                }

                string encryptedSecret = user.MfaSecret;
                string secret = MfaEncryption.Decrypt(encryptedSecret);

                bool isValid = TotpService.VerifyCode(secret, request.Code);

                if (!isValid)
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("Invalid authentication code. Please try again."));
                }

                user.DisableMfa();
                user.Save();

                return Ok(new ApiResponse<object>(new { Success = true }));
            }
            catch (Exception ex)
            {
                LogError("Error disabling MFA", ex);
                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("An error occurred disabling MFA."));
            }
        }

        /// <summary>
        /// Replaces the user's whole recovery-code set after a valid current code, so every earlier
        /// code stops matching. The new plain codes are returned only in this reply.
        /// </summary>
        [HttpPost]
        [Route("mfa/recovery-codes/regenerate")]
        [SessionAuthFilter]
        public IHttpActionResult MfaRegenerateRecoveryCodes([FromBody] MfaVerifyRequest request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.Code))
            {
                return Content(HttpStatusCode.BadRequest,
                    ApiErrorResponse.BadRequest("Please enter your authentication code."));
            }

            try
            {
                User user = GetAuthenticatedUser();
                if (user == null)
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("Not authenticated."));
                }

                if (!user.IsMfaEnabled)
                {
                    return Content(HttpStatusCode.BadRequest,
                        ApiErrorResponse.BadRequest("MFA is not enabled."));
                }

                string encryptedSecret = user.MfaSecret;
                string secret = MfaEncryption.Decrypt(encryptedSecret);

                bool isValid = TotpService.VerifyCode(secret, request.Code);

                if (!isValid)
                {
                    return Content(HttpStatusCode.Unauthorized,
                        ApiErrorResponse.Unauthorized("Invalid authentication code. Please try again."));
                }

                string[] plainRecoveryCodes = RecoveryCodeService.GenerateRecoveryCodes();
                string[] hashedRecoveryCodes = RecoveryCodeService.HashRecoveryCodes(plainRecoveryCodes);

                user.SetHashedRecoveryCodes(hashedRecoveryCodes);
                user.Save();

                return Ok(new ApiResponse<object>(new
                {
                    Success = true,
                    RecoveryCodes = plainRecoveryCodes
                }));
            }
            catch (Exception ex)
            {
                LogError("Error regenerating recovery codes", ex);
                return Content(HttpStatusCode.InternalServerError,
                    ApiErrorResponse.InternalError("An error occurred regenerating recovery codes."));
            }
        }

        /// <summary>
        /// Loads a fresh User from the session's user id. It returns null when no user id is on the
        /// session or the load fails, and callers turn that into a 401.
        /// </summary>
        private User GetAuthenticatedUser()
        {
            HttpContext context = HttpContext.Current;
            Guid? userId = Authentication.GetAuthenticatedUser_Id(context);
            if (!userId.HasValue)
            {
                return null;
            }

            User user = new User();
            if (user.LoadByPrimaryKey(userId.Value))
            {
                return user;
            }

            return null;
        }

        /// <summary>
        /// Returns true only when the session value is a bool that is true; with no context, no
        /// session or a missing value it returns false.
        /// </summary>
        private bool IsMfaSetupRequired()
        {
            HttpContext context = HttpContext.Current;
            if (context?.Session == null)
            {
                return false;
            }

            object value = context.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool];
            return value is bool required && required;
        }

        /// <summary>
        /// A null override and any exception both give an empty string, so SessionInfo never
        /// carries null here.
        /// </summary>
        private string GetCatalogBrowserNameOverride()
        {
            try
            {
                FolderSettings folderSettings = new FolderSettings();
                return folderSettings.CatalogBrowserNameOverride ?? "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Prefixes the message to the formatted exception. A failure while writing the log is
        /// swallowed so that it cannot replace the caller's reply.
        /// </summary>
        private void LogError(string message, Exception ex)
        {
            try
            {
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite",
                    $"{message}: {Utility.ExceptionToEventLogString(ex)}",
                    System.Diagnostics.EventLogEntryType.Error);
            }
            catch
            {
                // Ignore logging errors
            }
        }

        /// <summary>
        /// Sends the unauthorized error body with HTTP 200, not 401, so the frontend must read the
        /// body to detect the failure.
        /// </summary>
        private IHttpActionResult UnauthorizedJson(string errorMessage)
        {
            return Ok(ApiErrorResponse.Unauthorized(errorMessage));
        }
    }
}
