/*
 * Signs users in and out of the web UI and keeps the session, cookies and audit log consistent.
 * LoginUser is the central path: it rotates the AuthToken cookie, creates or reuses the
 * LoginSession row, reclaims licence seats, fills the ASP.NET session keys, writes a Login audit
 * entry and starts background cleanup threads. IsAuthTokenValid and GetAuthenticatedUser read back
 * what LoginUser stored in the session. The remember-me cookie is verified in
 * ProcessRememberMeLoginAndReturnIfLoginWasPerformed, which then calls LoginUser. Logout deletes
 * the LoginSession row, audits the logout, clears the session and optionally redirects to the
 * login page with a reason.
 */
using System.Web;
using System.Threading;
using System.Diagnostics;
using System.Web.SessionState;
using Dravobex.NetExt;
using System;
using System.Collections.Generic;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.Security.SSO;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Security
{
    /// <summary>
    /// Stateless apart from the purge-thread handle, so every method works on HttpContext.Current
    /// or the context it is given and on database records loaded per call.
    /// </summary>
    public static class Authentication
    {
        /// <summary>
        /// Query-string key under which Logout passes a sign-in reason to the login page; Logout
        /// adds it only when ExplainLicenseLogoutsToUsers is on.
        /// </summary>
        public const string LoginReasonQueryKey = "reason";
        /// <summary>
        /// Reason value returned by GetTerminatedSessionLoginReason for a session that was ended to
        /// free a licence seat.
        /// </summary>
        public const string LoginReasonSeatReclaimed = "seatreclaimed";

        /// <summary>
        /// The one running log-purge thread, if any; read and replaced only through
        /// EvaluatePurgeOldLogEntriesThread under _tEventLogLockObject.
        /// </summary>
        private static Thread _tEventLog;
        private static object _tEventLogLockObject = new object();
        /// <summary>
        /// Upper bound on how long ReclaimSeatForNewLogin may keep looping during a single login
        /// before it gives up and lets the login continue over the limit.
        /// </summary>
        private static readonly TimeSpan SeatReclaimBudget = TimeSpan.FromSeconds(5);

        public const string LoginPageRelativeLocation = "~/Login.aspx";

        /// <summary>
        /// Records a login attempt that was rejected before a session existed
        /// (a failed password, a locked-out or disabled account).
        ///
        /// UserId is the resolved user when there is one and Guid.Empty
        /// otherwise.
        /// </summary>
        internal static void RecordRejectedLogin(
            HttpContext context,
            string domain,
            string username,
            string status = "Failure",
            User knownUser = null,
            string action = "Login",
            bool includeUserAgent = true)
        {
            try
            {
                string domainUserName = string.IsNullOrEmpty(domain)
                    ? username
                    : domain + "\\" + username;

                // When the caller already holds the record there is no reason
                // to make a second round trip to look it up.
                User user = knownUser ?? new User();
                if (knownUser == null)
                {
                    user.LoadByOptionalDomainAndUsername(domain, username);
                }

                LogEntry logEntry = new LogEntry();
                logEntry.AddNew();
                // A failed lookup leaves Id without a value, so unknown usernames are audited
                // under Guid.Empty rather than skipped.
                logEntry.UserId = user.Id ?? Guid.Empty;
                logEntry.DomainUserName = LimitAuditField(domainUserName, 50);
                // 39 characters is the longest textual IPv6 address, eight groups of four hex
                // digits with seven colons, so a normal address is never trimmed.
                logEntry.IPAddress = LimitAuditField(context?.Request?.UserHostAddress ?? "Unknown", 39);
                logEntry.Action = action;
                logEntry.LoginStatus = status;
                // When includeUserAgent is false LoginUserAgent is not assigned at all, so the
                // saved entry keeps whatever default the new LogEntry holds.
                if (includeUserAgent)
                {
                    logEntry.LoginUserAgent = context?.Request?.UserAgent ?? string.Empty;
                }
                logEntry.Save();
            }
            catch (Exception)
            {
                // Failing to write the audit entry must never mask the
                // rejection itself.
                LogEntry.ReportLoginAuditFailure();
            }
        }

        // Longest value the column will take, so an over-length value from a
        // crafted login request is trimmed rather than failing the insert.
        static string LimitAuditField(string value, int length)
        {
            // Null becomes an empty string, so callers can pass a missing request value without a
            // check.
            value = value ?? string.Empty;
            if (value.Length <= length)
            {
                return value;
            }

            // Keeps the cut from splitting a surrogate pair: with length 50 and a high surrogate
            // at index 49, only the first 49 chars are kept, so the result may be one char shorter
            // than the limit.
            return value.Substring(0, char.IsHighSurrogate(value[length - 1]) ? length - 1 : length);
        }

        /// <summary>
        /// Decides which reason, if any, a user signed out by seat reclaim sees on the login page;
        /// the result is meant for Logout's loginReason parameter.
        /// </summary>
        public static string GetTerminatedSessionLoginReason(LoginSession terminatedSession)
        {
            try
            {
                if (terminatedSession == null)
                {
                    return null;
                }

                // A null return from any branch shows no reason, so turning the setting off hides
                // the message entirely.
                LoginLogoutSettings loginLogoutSettings = new LoginLogoutSettings();
                if (!loginLogoutSettings.ExplainLicenseLogoutsToUsers)
                {
                    return null;
                }

                User terminatedUser = terminatedSession.UpToUserByUserId;
                if (terminatedUser != null)
                {
                    // A disabled account was not signed out to free a seat, so it gets no
                    // seat-reclaimed message.
                    if (terminatedUser.Disabled.GetValueOrDefault())
                    {
                        return null;
                    }
                }

                return LoginReasonSeatReclaimed;
            }
            catch (Exception exception)
            {
                // Errors are logged and swallowed so a lookup failure only drops the message
                // instead of failing the logout.
                LogHelper.Log(exception, TraceEventType.Error);
                return null;
            }
        }

        /// <summary>
        /// Completes a sign-in for an already verified user. The session ID must already exist,
        /// because it keys the LoginSession row, and the seat reclaim needs that row saved first.
        /// </summary>
        public static void LoginUser(
            User user,
            bool isMobile,
            bool redirect,
            bool isFromRememberMe = false,
            string redirectUrl = null,
            bool establishRecentSensitiveAuthentication = false)
        {
            HttpContext context = HttpContext.Current;
            // Any half-finished MFA step and any earlier recent-authentication mark are dropped
            // first, so only this login's own flags remain; the mark is set again below only when
            // establishRecentSensitiveAuthentication is true.
            PendingMfaLogin.Clear(context.Session);
            context.Session.Remove(WebSessionKeys.WebSession_RecentSensitiveAuthenticationUtc_DateTime);

            #region LoginDomain cookie

            var cookieLoginDomain = new HttpCookie("LoginDomain");
            cookieLoginDomain.SetSameSiteLax();
            // Non-domain users get an already expired cookie, which makes the browser delete any
            // LoginDomain left by an earlier domain login.
            if (user.ActiveDirectoryDomainId.HasValue)
            {
                cookieLoginDomain.Expires = DateTime.Now.AddDays(365);
                cookieLoginDomain.Value = user.ActiveDirectoryDomainId.Value.ToString();
            }
            else
            {
                cookieLoginDomain.Expires = DateTime.Now.AddDays(-1);
            }
            context.Response.Cookies.Add(cookieLoginDomain);

            #endregion

            LoginLogoutSettings loginLogoutSettings = new LoginLogoutSettings();

            if (loginLogoutSettings.RememberUserName)
            {
                var cookieUserName = new HttpCookie("LoginUserName");
                cookieUserName.HttpOnly = true;
                cookieUserName.SetSameSiteLax();
                cookieUserName.Expires = DateTime.Now.AddDays(365);
                cookieUserName.Value = user.UserName;
                context.Response.Cookies.Add(cookieUserName);
            }

            // Re-issue the AuthToken on every successful login so that a token
            // value known before the login cannot be used afterwards. The
            // previous token is remembered for the short rotation grace window.
            var newAuthToken = Guid.NewGuid();
            var previousSessionToken = context.Session[WebSessionKeys.WebSession_AuthToken_Guid];
            var previousAuthTokenCookie = context.Request.Cookies["AuthToken"];
            // The old value is granted a grace window only when the browser's cookie matched the
            // session token. A stale or foreign cookie is never remembered as the previous token.
            if (previousSessionToken is Guid previousTokenGuid &&
                previousAuthTokenCookie != null &&
                Guid.TryParse(previousAuthTokenCookie.Value, out var previousCookieGuid) &&
                previousTokenGuid == previousCookieGuid)
            {
                context.Session[WebSessionKeys.WebSession_PrevAuthToken_Guid] = previousCookieGuid;
                context.Session[WebSessionKeys.WebSession_AuthTokenRotatedUtc_DateTime] = DateTime.UtcNow;
            }
            var cookieAuthToken = new HttpCookie("AuthToken", newAuthToken.ToString());
            cookieAuthToken.HttpOnly = true;
            cookieAuthToken.SetSameSiteLax();
            context.Response.Cookies.Add(cookieAuthToken);
            // Session.Add overwrites the value stored under the same key, so the session and the
            // cookie now both carry newAuthToken.
            context.Session.Add(WebSessionKeys.WebSession_AuthToken_Guid, newAuthToken);

            //Get the name information if the user account is an AD account
            #region Load name information from AD

            if (user.ActiveDirectoryId.HasValue)
            {
                // Name and email are refreshed from the directory and saved on every login of an
                // AD-linked account, so directory edits show up after the next sign-in.
                User userTemp = ActiveDirectory.GetUser(user.ActiveDirectoryDomainId.Value, user.ActiveDirectoryId.Value);
                user.FirstName = userTemp.FirstName;
                user.LastName = userTemp.LastName;
                user.Email = userTemp.Email;
                user.Save();
            }

            #endregion

            var userSession = new LoginSession();
            // A row already keyed by this ASP.NET session ID is reused, so logging in again in the
            // same browser session does not take a second seat.
            if (!userSession.LoadCustom(context.Session.SessionID))
            {
                userSession.AddNew();
            }
            userSession.AspNetSessionId = context.Session.SessionID;
            userSession.IPAddress = context.Request.UserHostAddress;
            userSession.LastAccessedUtc = DateTime.UtcNow;
            // Both flags are reset, so a session that was earlier marked logged out for over-limit
            // becomes a live session again.
            userSession.IsLoggedOutForOverLimit = false;
            userSession.IsProcessingPage = false;
            userSession.LoginUtc = DateTime.UtcNow;
            userSession.UserId = user.Id;
            userSession.Save();

            // Cutoff is now minus the session timeout; with Timeout 20 every logged-in,
            // not-over-limit session older than 20 minutes is deleted before seats are counted, so
            // expired sessions do not force reclaims.
            LoginSessionCollection.DeleteLoggedInNotOverLimitSessionsOlderThan(DateTime.UtcNow.Subtract(TimeSpan.FromMinutes(context.Session.Timeout)));

            //Reclaim a seat from the least-recently-active other session if creating
            //this one pushed the install over its licensed seat count.
            var loginLicense = new BusinessObjects.Licensing.UserLicense();
            // Runs after userSession.Save so the new session is included in the count and its Id
            // exists to exclude it from eviction.
            ReclaimSeatForNewLogin(user, userSession, loginLogoutSettings, loginLicense.NumberOfUsers);

            string userAgent = context.Request.UserAgent;
            // A user agent that fails the XSS check is stored as empty in both the session and the
            // audit entry.
            if (!BusinessObjects.Security.StringIsXssSafe(userAgent))
            {
                userAgent = string.Empty;
            }

            // The session ID and IP/agent values written here are what GetAuthenticatedUser_Id and
            // the session theft checks read back later.
            context.Session.Add(WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable, (Guid?)user.Id);
            context.Session.Add(WebSessionKeys.WebSession_AuthenticatedUser_DomainUsername_string, user.DomainUserName);
            //Used to validate that the session has not been stolen
            context.Session.Add(WebSessionKeys.WebSession_IpAddress_string, context.Request.UserHostAddress);
            context.Session.Add(WebSessionKeys.WebSession_UserAgent_string, userAgent);
            if (establishRecentSensitiveAuthentication)
            {
                MarkRecentSensitiveAuthentication(context);
            }

            #region Create LogEntry for Login action

            // Best-effort: a failure to write the audit entry does not abort the login.
            try
            {
                var logEntry = new LogEntry();
                logEntry.AddNew();
                // user.Id.Value assumes the user record was saved; any exception here is caught
                // below and only reported.
                logEntry.UserId = user.Id.Value;
                logEntry.DomainUserName = LimitAuditField(user.DomainUserName, 50);
                logEntry.IPAddress = LimitAuditField(context.Request.UserHostAddress, 39);
                logEntry.Action = "Login";
                logEntry.LoginStatus = Resources.LocalizedResources.SR_Success;
                logEntry.LoginUserAgent = userAgent;
                logEntry.Save();
            }
            catch (Exception)
            {
                LogEntry.ReportLoginAuditFailure();
            }
            #endregion


            // Starts the log purge only if no purge thread is already running.
            EvaluatePurgeOldLogEntriesThread();

            //Clean up ViewState in a separate thread after the login
            var vsThreadStart = new ThreadStart(CleanUpViewStateInDB);
            var vsThread = new Thread(vsThreadStart);
            vsThread.Priority = ThreadPriority.BelowNormal;
            vsThread.Start();

            //Clean up old RememberLogin records
            var rememberLoginThreadStart = new ThreadStart(CleanUpRememberLoginInDb);
            var rememberLoginThread = new Thread(rememberLoginThreadStart);
            rememberLoginThread.Priority = ThreadPriority.BelowNormal;
            rememberLoginThread.Start();

            // Mobile logins skip the PDF-hit cleanup and the Java script update.
            if (!isMobile)
            {
                var pdfHitsThreadStart = new ThreadStart(CleanUpPdfHitsInDb);
                var pdfHitsThread = new Thread(pdfHitsThreadStart);
                pdfHitsThread.Priority = ThreadPriority.BelowNormal;
                pdfHitsThread.Start();

                //Update the Java deployment script in a separate thread after the login
                var updateDeployJavaThread = new Thread(UpdateDeployJava);
                updateDeployJavaThread.Priority = ThreadPriority.BelowNormal;
                updateDeployJavaThread.Start();
            }

            context.Session.Add(WebSessionKeys.WebSession_Edition_contentcentraledition, loginLicense.Edition);

            if (redirect)
            {
                string redirectLocation = GetLoginRedirectUrl(user, isMobile, redirectUrl, context);
                // endResponse is false and CompleteRequest ends the pipeline, so the redirect is
                // sent without aborting the thread.
                context.Response.Redirect(redirectLocation, false);
                context.ApplicationInstance.CompleteRequest();
            }
        }

        /// <summary>
        /// Records that the user has just completed a sensitive authentication
        /// action, such as an initial password login or MFA setup.
        /// </summary>
        public static void MarkRecentSensitiveAuthentication(HttpContext context)
        {
            // Throws rather than silently skipping, because a caller relying on the mark would
            // otherwise lose it without notice.
            if (context == null || context.Session == null)
            {
                throw new InvalidOperationException("A writable session is required to record recent authentication.");
            }

            context.Session[WebSessionKeys.WebSession_RecentSensitiveAuthenticationUtc_DateTime] = DateTime.UtcNow;
        }

        /// <summary>
        /// Ends other users' sessions until the install is back within its licensed seat count.
        /// The victims are chosen by LastAccessedUtc, so the least recently active session goes first.
        /// </summary>
        static void ReclaimSeatForNewLogin(User user, LoginSession newSession, LoginLogoutSettings loginLogoutSettings, int numLicensedUsers)
        {
            //Without a seat count there is no limit to enforce, and looping until
            //CountLoggedInSessions stops exceeding it would never end.
            if (numLicensedUsers <= 0)
            {
                LogSeatReclaimSkipped(user);
                return;
            }

            var reclaimDeadline = DateTime.UtcNow.Add(SeatReclaimBudget);
            // preferSameUser makes only the first pass target the signing-in user's own older
            // sessions, when LogoutSameUserOnLicenseException allows it; fellBackToWorkerOnly
            // records that this pass was the same-user attempt.
            bool preferSameUser = true;
            bool fellBackToWorkerOnly = false;

            while (LoginSessionCollection.CountLoggedInSessions() > numLicensedUsers)
            {
                //Never block the sign-in page on this. Whatever remains is reclaimed by the next login.
                if (DateTime.UtcNow > reclaimDeadline)
                {
                    LogSeatReclaimFailure(user, numLicensedUsers, "the reclaim budget expired");
                    return;
                }

                User newerSessionSameUser = null;
                if (preferSameUser && loginLogoutSettings.LogoutSameUserOnLicenseException)
                {
                    newerSessionSameUser = user;
                    fellBackToWorkerOnly = true;
                }
                preferSameUser = false;

                LoginSession idle = new LoginSession();
                // The first lookup passes false as its third argument; only if it finds nothing
                // does the code try again with true, and that second choice is logged as the
                // mid-request fallback.
                if (!idle.LoadOldestEvictableSession(newerSessionSameUser, newSession.Id.Value, false))
                {
                    idle = new LoginSession();
                    // If the same-user attempt found nothing, the loop re-checks the count and the
                    // next pass searches all users without the same-user filter.
                    if (fellBackToWorkerOnly)
                    {
                        fellBackToWorkerOnly = false;
                        continue;
                    }

                    if (!idle.LoadOldestEvictableSession((User)null, newSession.Id.Value, true))
                    {
                        LogSeatReclaimFailure(user, numLicensedUsers, "no other login session could be found to sign out");
                        return;
                    }

                    LogSeatReclaimFallback(idle);
                }

                // The session row is kept but flagged, and the flag is what
                // SetLoginSessionIsNotProcessingPage checks, so the signed-out browser stops
                // having its activity recorded.
                idle.IsLoggedOutForOverLimit = true;
                idle.Save();

                try
                {
                    // A failed notification is only logged as a warning; the seat is already
                    // freed.
                    idle.SendOverLimitLogoutNotification();
                }
                catch (Exception exception)
                {
                    LogHelper.Log(exception, TraceEventType.Warning);
                }

                fellBackToWorkerOnly = false;
            }
        }

        /// <summary>
        /// A licence reporting no seats leaves the limit unenforced, so it is at least recorded.
        /// </summary>
        static void LogSeatReclaimSkipped(User user)
        {
            // The empty catch keeps a logging failure from breaking the login.
            try
            {
                LogHelper.Log(string.Format(
                    "Concurrent-user licence reports 0 seats, so the limit was not enforced for the login by '{0}'. " +
                    "This usually means the licence entitlement could not be read; verify the installed licence.",
                    user == null ? "(unknown)" : user.DomainUserName), TraceEventType.Error);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Nobody is idle, so a session that may be mid-request is being signed out.
        /// The victim is recorded by name for diagnosis.
        /// </summary>
        static void LogSeatReclaimFallback(LoginSession reclaimed)
        {
            // Loads the victim's user record to name it; any failure in formatting or logging is
            // swallowed.
            try
            {
                string message = string.Format(
                    "Concurrent-user licence: no idle session was available, so the session for '{0}' (signed in {1:u}, last active {2:u}) " +
                    "was signed out while mid-request.",
                    reclaimed.UpToUserByUserId == null ? "(unknown)" : reclaimed.UpToUserByUserId.DomainUserName,
                    reclaimed.LoginUtc,
                    reclaimed.LastAccessedUtc);

                LogHelper.Log(message, TraceEventType.Error);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Counts live sessions again at the moment of failure, so the logged number reflects the
        /// state after any reclaims done before giving up.
        /// </summary>
        static void LogSeatReclaimFailure(User user, int numLicensedUsers, string reason)
        {
            try
            {
                string message = string.Format(
                    "Concurrent-user licence exceeded: {0} live sessions against {1} licensed. No seat could be reclaimed for the login by '{2}' because {3}; " +
                    "the login was allowed to proceed and the install is temporarily over its licence. It will be brought back within the limit by the next login.",
                    LoginSessionCollection.CountLoggedInSessions(),
                    numLicensedUsers,
                    user == null ? "(unknown)" : user.DomainUserName,
                    reason);

                LogHelper.Log(message, TraceEventType.Error);
            }
            catch
            {
            }
        }
        static void EvaluatePurgeOldLogEntriesThread()
        {
            // Double-checked: the cheap test outside the lock skips locking in the common case,
            // and the repeat inside the lock stops two logins from each starting a purge thread.
            if (_tEventLog == null || _tEventLog.IsAlive == false)
            {
                lock (_tEventLogLockObject)
                {
                    if (_tEventLog == null || _tEventLog.IsAlive == false)
                    {
                        _tEventLog = new Thread(PurgeLogEntries);
                        _tEventLog.Priority = ThreadPriority.BelowNormal;
                        _tEventLog.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Precedence: the dashboard by default; a same-host loginRedirect query value unless it
        /// ends at the dashboard; otherwise classic home in classic mode. For non-mobile logins a
        /// site-local redirectUrl then overrides that, and a guest always goes to the work queue.
        /// </summary>
        public static string GetLoginRedirectUrl(User user, bool isMobile, string redirectUrl, HttpContext context)
        {
            string redirectLocation = "~/Dashboard/Dashboard.aspx";
            if (context.Request.QueryString["loginRedirect"] != null &&
                !context.Request.QueryString["loginRedirect"].EndsWith("/Dashboard/Dashboard.aspx") &&
                new Uri(context.Request.QueryString["loginRedirect"]).Host == context.Request.Url.Host)
            {
                redirectLocation = context.Request.QueryString["loginRedirect"];
            }
            else if (user.UserOptions.UseClassicMode.Value)
            {
                redirectLocation = "~/Classic/Home/Home.aspx";
            }

            if (isMobile == false)
            {
                string requestedLocation = redirectUrl == null
                    ? ""
                    : redirectUrl.Trim();

                // A blank or whitespace redirectUrl is trimmed to length 0 and ignored.
                if (requestedLocation.Length >= 1 && IsRedirectWithinSite(requestedLocation, context))
                {
                    redirectLocation = requestedLocation;
                }

                // Applied last, so a guest's redirectUrl or loginRedirect has no effect on a
                // non-mobile login.
                if (user.IsGuest)
                {
                    redirectLocation = GetGuestUserLoginRedirectUrl();
                }
            }
            return redirectLocation;
        }

        // Accepts application-relative and path-relative locations, and absolute
        // http(s) locations on the host that served the current request.
        private static bool IsRedirectWithinSite(string location, HttpContext context)
        {
            // Leading // or a backslash form would be read by browsers as a host-relative address
            // pointing to another site, so these are refused before parsing.
            if (location.StartsWith("//") || location.StartsWith("/\\") || location.StartsWith("\\"))
            {
                return false;
            }

            Uri absolute;
            if (Uri.TryCreate(location, UriKind.Absolute, out absolute))
            {
                // Example: an https address on a different host returns false, while one on the
                // current host with a different case in its host name returns true.
                return (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps)
                    && string.Equals(absolute.Host, context.Request.Url.Host, StringComparison.OrdinalIgnoreCase);
            }

            // Strings that do not parse as absolute, such as ~/Page.aspx or Page.aspx, are treated
            // as site-local.
            return true;
        }

        public static string GetGuestUserLoginRedirectUrl()
        {
            return "~/WorkQueue/WorkQueue.aspx";
        }

        /// <summary>
        /// Returns null both when nobody is signed into this session and when the stored Id no
        /// longer loads a user.
        /// </summary>
        public static User GetAuthenticatedUser(HttpContext context)
        {
            Guid? idGuid = GetAuthenticatedUser_Id(context);
            if (idGuid.HasValue == false)
            {
                return null;
            }

            //User
            User loggedInUser = new User();
            if (loggedInUser.LoadByPrimaryKey(idGuid.Value))
            {
                return loggedInUser;
            }
            else
            {
                return null;
            }
        }

        public static Guid? GetAuthenticatedUser_Id(HttpContext context)
        {
            // The session stores the Id as a boxed Guid?, so a missing entry gives null instead of
            // Guid.Empty.
            return context.Session[WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable] != null ? (Guid?)context.Session[WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable] : default(Guid?);
        }

        /// <summary>
        /// Only checks that the cookie is present; it does not check that it is valid.
        /// </summary>
        public static bool HasRememberMeCookie(HttpContext context)
        {
            return context != null
                && context.Request != null
                && context.Request.Cookies["LoginUserNameAndPassword"] != null;
        }

        public static bool TryRestoreSessionFromRememberMe(HttpContext context)
        {
            if (context == null || context.Session == null)
            {
                return false;
            }

            // While an MFA step or a forced password change is pending, the cookie must not
            // complete the login on its own, so the caller gets false.
            if (PendingMfaLogin.Read(context.Session, DateTime.UtcNow) != null ||
                PendingExpiredPasswordChange.Read(context.Session, DateTime.UtcNow) != null)
            {
                return false;
            }

            // An already signed-in session counts as restored without touching the cookie.
            if (GetAuthenticatedUser_Id(context).HasValue)
            {
                return true;
            }

            LoginLogoutSettings loginLogoutSettings = new LoginLogoutSettings();
            // No redirect and no token rotation here, so the same remember-me cookie stays valid
            // after a silent restore.
            return ProcessRememberMeLoginAndReturnIfLoginWasPerformed(
                context,
                loginLogoutSettings,
                cookieUserIdMustMatchUserId: null,
                allowRedirect: false,
                redirectUrl: null,
                rotateToken: false);
        }

        /// <summary>
        /// Returns true when context.Session's AuthToken matches the cookie
        /// the browser presented (the normal steady-state case).
        ///
        /// Also returns true when a rotation has just been applied to this
        /// session and the request still carries the previous cookie value,
        /// within a 60 second grace window.
        /// </summary>
        public static bool IsAuthTokenValid(HttpContext context)
        {
            if (context == null || context.Session == null || context.Request == null)
            {
                return false;
            }

            var sessionToken = context.Session[WebSessionKeys.WebSession_AuthToken_Guid];
            var requestCookie = context.Request.Cookies["AuthToken"];
            if (!(sessionToken is Guid sessionTokenGuid) || requestCookie == null)
            {
                return false;
            }

            // Compares the Guid's default string form with the raw cookie value, which matches the
            // format LoginUser writes.
            if (sessionTokenGuid.ToString() == requestCookie.Value)
            {
                return true;
            }

            // Rotation grace window: the browser may still present the previous
            // cookie value shortly after the token was rotated. After the window
            // expires the comparison is strict again.
            var prevSessionToken = context.Session[WebSessionKeys.WebSession_PrevAuthToken_Guid];
            var rotationTimestamp = context.Session[WebSessionKeys.WebSession_AuthTokenRotatedUtc_DateTime];
            // Example: rotated at 12:00:00 UTC; the old cookie is still accepted at 12:00:45 and
            // refused from 12:01:00 on.
            if (prevSessionToken is Guid prevTokenGuid && rotationTimestamp is DateTime rotatedUtc)
            {
                if (prevTokenGuid.ToString() == requestCookie.Value
                    && DateTime.UtcNow.Subtract(rotatedUtc) < TimeSpan.FromSeconds(60))
                {
                    return true;
                }
            }

            return false;
        }


        public static bool IsMfaSetupRequired(HttpContext context)
        {
            // Absent or false values both mean no setup is required.
            return context.Session != null
                && context.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] != null
                && (bool)context.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool];
        }

        #region Private Methods

        private static void PurgeLogEntries()
        {
            try
            {
                BusinessObjects.XmlKeyedSection.EventLog eventLog = new BusinessObjects.XmlKeyedSection.EventLog();
                string purgeDaysString = eventLog.PurgeDays;
                // An empty setting or "0" turns purging off.
                if (purgeDaysString.Length == 0 || purgeDaysString == "0")
                {
                    return;
                }

                // Example: "30" deletes log entries older than 30 days. A value that does not fit
                // a short, or is not numeric, throws and is logged by the catch.
                DateTime purgeBeforeDateTime = DateTime.UtcNow.Subtract(TimeSpan.FromDays(Convert.ToInt16(purgeDaysString)));
                Dravobex.ContentCentral.BusinessObjects.LogEntryCollection.DeleteOlderThan(purgeBeforeDateTime);
            }
            catch (Exception ex)
            {
                Dravobex.ContentCentral.WebUI.Base.Utility.Utility.LogException(ex);
            }
        }

        private static void CleanUpViewStateInDB()
        {
            try
            {
                var deleteBeforeTime = DateTime.UtcNow;
                // ViewState rows older than 12 hours are deleted.
                deleteBeforeTime = deleteBeforeTime.Subtract(TimeSpan.FromHours(12));
                ViewStateCollection.DeleteOlderThan(deleteBeforeTime);
            }
            catch (Exception ex)
            {
                Dravobex.ContentCentral.WebUI.Base.Utility.Utility.LogException(ex);
            }
        }

        private static void CleanUpRememberLoginInDb()
        {
            try
            {
                var deleteBeforeTime = DateTime.UtcNow;
                // 365 days matches the remember-me cookie lifetime set in
                // CreateNewRememberLoginRecordAndCookieForUser, so only records whose cookie has
                // expired are removed.
                deleteBeforeTime = deleteBeforeTime.Subtract(TimeSpan.FromDays(365));
                RememberLoginCollection.DeleteOlderThan(deleteBeforeTime);
            }
            catch (Exception ex)
            {
                Dravobex.ContentCentral.WebUI.Base.Utility.Utility.LogException(ex);
            }
        }

        private static void CleanUpPdfHitsInDb()
        {
            try
            {
                var deleteBeforeTime = DateTime.UtcNow;
                // PDF hits are kept for only five minutes.
                deleteBeforeTime = deleteBeforeTime.Subtract(TimeSpan.FromMinutes(5));
                PdfHitsCollection.DeleteOlderThan(deleteBeforeTime);
            }
            catch (Exception ex)
            {
                Dravobex.ContentCentral.WebUI.Base.Utility.Utility.LogException(ex);
            }
        }

        private static void UpdateDeployJava()
        {
            try
            {
                DeployJava deployJava = new DeployJava();
                deployJava.UpdateScript();
            }
            catch (Exception ex)
            {
                Dravobex.ContentCentral.WebUI.Base.Utility.Utility.LogException(ex);
            }
        }

        /// <summary>
        /// Marks the end of a page request and refreshes LastAccessedUtc, the value
        /// ReclaimSeatForNewLogin uses to pick the least recently active session.
        /// </summary>
        public static void SetLoginSessionIsNotProcessingPage()
        {
            LoginSession loginSession = new LoginSession();
            if (loginSession.LoadCustom(HttpContext.Current.Session.SessionID))
            {
                // Sessions already flagged logged out for over-limit are left untouched, so their
                // activity no longer moves them in the eviction order.
                if (loginSession.IsLoggedOutForOverLimit.Value == false)
                {
                    //Session was NOT logged out
                    loginSession.IsProcessingPage = false;
                    loginSession.LastAccessedUtc = DateTime.UtcNow;
                    loginSession.Save();
                }
            }
        }

        public static void RedirectToLogin()
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            // endResponse true ends the request, so the Flush call is only reached if the redirect
            // does not end the thread.
            response.Redirect(LoginPageRelativeLocation, true);
            response.Flush();
        }

        public static void Logout(bool redirectToLogin, string redirectAfterLoginUrl, bool clearRememberUserNameAndPassword, Guid? themeId, bool forceClaimsBasedAuthenticationSignOut = false, string loginReason = null)
        {
            // Claims-based sign-out runs first, before the session that identifies the user is
            // cleared.
            ClaimsBasedAuthentication.SignOut(forceClaimsBasedAuthenticationSignOut);
            Guid userId = Guid.Empty;
            string domainUserName = "";

            HttpContext context = HttpContext.Current;
            HttpSessionState Session = context.Session;
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;
            if (Session != null)
            {
                var loginSession = new LoginSession();
                // The user Id and name are read from the LoginSession row before it is deleted,
                // because the audit entry below needs them.
                if (loginSession.LoadCustom(Session.SessionID))
                {
                    userId = loginSession.UserId.Value;
                    domainUserName = loginSession.UpToUserByUserId.DomainUserName;
                    loginSession.MarkAsDeleted();
                    loginSession.Save();
                }
            }

            #region Create LogEntry for Logout action

            try
            {
                // A logout with no LoginSession row leaves userId as Guid.Empty and writes no
                // audit entry; audit errors are swallowed.
                if (userId != Guid.Empty)
                {
                    var logEntry = new LogEntry();
                    logEntry.AddNew();
                    logEntry.UserId = userId;
                    logEntry.DomainUserName = domainUserName;
                    logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                    logEntry.Action = LogEntry.ActionType.Logout.ToString();
                    logEntry.Save();
                }
            }
            catch
            {
            }

            #endregion

            if (clearRememberUserNameAndPassword)
            {
                ClearRememberUserNameAndPassword(request, response);
            }

            if (Session != null)
            {
                // RemoveAll clears the keys immediately for the rest of this request, while
                // Abandon only takes effect after it ends.
                Session.RemoveAll();
                Session.Abandon();

                // Overwrites the session ID cookie with an empty value dated 20 months back, so
                // the browser drops it and the next request gets a new session.
                if (request.Cookies["ASP.NET_SessionId"] != null)
                {
                    response.Cookies["ASP.NET_SessionId"].Value = string.Empty;
                    response.Cookies["ASP.NET_SessionId"].Expires = DateTime.Now.AddMonths(-20);
                }
            }
            if (redirectToLogin)
            {
                var urlParameters = new UrlParams(LoginPageRelativeLocation);
                if (!string.IsNullOrEmpty(redirectAfterLoginUrl))
                {
                    // Any non-empty redirectAfterLoginUrl only switches this on; the value stored
                    // is the current request's absolute URI.
                    urlParameters["loginRedirect"] = request.Url.AbsoluteUri;
                }
                if (themeId != null)
                {
                    // "N" format gives 32 hex digits with no hyphens.
                    urlParameters["t"] = themeId.Value.ToString("N");
                }

                // The setting is checked again here, so a reason is shown only while
                // ExplainLicenseLogoutsToUsers is on.
                if (!string.IsNullOrEmpty(loginReason)
                    && new LoginLogoutSettings().ExplainLicenseLogoutsToUsers)
                {
                    urlParameters[LoginReasonQueryKey] = loginReason;
                }

                response.Redirect(urlParameters.Url);
            }
        }

        public static void ClearRememberUserNameAndPassword(HttpRequest request, HttpResponse response)
        {
            HttpCookie cookieLoginUserNameAndPassword = request.Cookies["LoginUserNameAndPassword"];
            if (cookieLoginUserNameAndPassword != null)
            {
                #region Remove RememberLogin from the database

                Guid userId, series, token;
                // The cookie value splits into user Id, series and token, in the order
                // CreateNewRememberLoginRecordAndCookieForUser joins them.
                RememberLogin.SplitRememberLoginCookieValue(cookieLoginUserNameAndPassword.Value, out userId, out series, out token);

                RememberLogin rememberLogin = new RememberLogin();
                if (rememberLogin.LoadCustom(userId, series, token))
                {
                    rememberLogin.MarkAsDeleted();
                    rememberLogin.Save();
                }

                #endregion
            }

            // An expired cookie is sent whether or not the request carried one, so the browser
            // always ends up without it.
            cookieLoginUserNameAndPassword = new HttpCookie("LoginUserNameAndPassword");
            cookieLoginUserNameAndPassword.HttpOnly = true;
            cookieLoginUserNameAndPassword.SetSameSiteLax();
            cookieLoginUserNameAndPassword.Expires = DateTime.Now.AddDays(-1);
            response.Cookies.Add(cookieLoginUserNameAndPassword);
        }

        /// <param name="cookieUserIdMustMatchUserId">In addition to the other requirement that the token is valid, call this method with this value to also make sure the UserId in the cookie is as expected.</param>
        /// <returns>True if a login was performed, otherwis false.</returns>
        public static bool ProcessRememberMeLoginAndReturnIfLoginWasPerformed(HttpContext context, LoginLogoutSettings loginLogoutSettings, Guid? cookieUserIdMustMatchUserId, bool allowRedirect, string redirectUrl = null, bool rotateToken = true)
        {
            var request = context.Request;
            var loginPerformed = false;
            HttpCookie cookieLoginUserNameAndPassword;
            // With remember-me disabled the cookie is ignored entirely and false is returned.
            if (loginLogoutSettings.AllowRemeberUserNameAndPassword)
            {
                cookieLoginUserNameAndPassword = request.Cookies["LoginUserNameAndPassword"];
                if (cookieLoginUserNameAndPassword != null)
                {
                    Guid userId;
                    Guid series;
                    Guid token;
                    RememberLogin.SplitRememberLoginCookieValue(cookieLoginUserNameAndPassword.Value, out userId, out series, out token);

                    // With no expected Id any user is accepted; with one, a cookie for a different
                    // user skips login and falls to the series check below.
                    var cookieIsAsExpected = !cookieUserIdMustMatchUserId.HasValue || cookieUserIdMustMatchUserId.Value == userId;

                    RememberLogin rememberLogin = new RememberLogin();
                    if (cookieIsAsExpected
                        && rememberLogin.LoadCustom(userId, series, token))
                    {
                        // Rotation deletes the used record and issues a new token under the same
                        // series, so the same cookie value cannot be replayed once rotation has
                        // happened.
                        if (rotateToken)
                        {
                            //Re-identification succeeded; rotate the cookie token so the
                            //value the browser just held is used only once.
                            rememberLogin.MarkAsDeleted();
                            rememberLogin.Save();
                            CreateNewRememberLoginRecordAndCookieForUser(context, userId, series);
                        }

                        User user = new User();
                        user.LoadByPrimaryKey(userId);

                        //Counts as a fresh login but not as re-entered password credentials.
                        context.Session[WebSessionKeys.WebSession_KeepLoggedIn_bool] = true;
                        context.Session[WebSessionKeys.WebSession_PasswordVerified_bool] = false;
                        loginPerformed = true;
                        // isFromRememberMe is true and no recent-sensitive mark is requested, so a
                        // cookie login never counts as recent authentication.
                        Authentication.LoginUser(user, false, allowRedirect, true, redirectUrl);
                        CheckAndSetLanguageCookie(context, user);

                        // When MFA is required but not set up for this user, the session is
                        // flagged so IsMfaSetupRequired reports true.
                        if (loginLogoutSettings.MfaRequired && !user.IsMfaEnabled)
                        {
                            context.Session[WebSessionKeys.WebSession_MfaSetupRequired_bool] = true;
                        }
                    }
                    else
                    {
                        //The cookie does not identify the user. If its series is known,
                        //delete every remembered login of that user.
                        rememberLogin = new RememberLogin();
                        // A known series with an unknown token means an older token of that series
                        // was presented, so every remember-me record of the user is deleted,
                        // signing out all remembered browsers.
                        if (rememberLogin.LoadCustom(userId, series))
                        {
                            var logins = new RememberLoginCollection();
                            logins.LoadCustom(userId);
                            logins.MarkAllAsDeleted();
                            logins.Save();
                        }
                    }
                }
            }
            return loginPerformed;
        }

        public static void CheckAndSetLanguageCookie(HttpContext context, User u)
        {
            HttpCookie cookie = context.Request.Cookies["Language"];
            // An existing Language cookie wins; the user's saved language is applied only when the
            // browser has none.
            if (cookie == null)
            {
                if (u.UserOptions.LanguageEnum.HasValue)
                {
                    var language = u.UserOptions.LanguageEnum.Value;
                    MaterialDesignPage.SetLanguageCookie(language.ToCultureString());
                }
            }
        }

        public static void CreateNewRememberLoginRecordAndCookieForUser(HttpContext context, Guid userId, Guid? series)
        {
            #region Save RememberLogin
            RememberLogin rememberLogin = new RememberLogin();
            rememberLogin.AddNew();
            rememberLogin.UserId = userId;
            // Passing the old series keeps one series across rotations; a null series leaves
            // whatever value the new record gets.
            if (series.HasValue)
            {
                rememberLogin.Series = series;
            }
            rememberLogin.Save();
            #endregion

            var cookieLoginUserNameAndPassword = new HttpCookie("LoginUserNameAndPassword");
            cookieLoginUserNameAndPassword.HttpOnly = true;
            cookieLoginUserNameAndPassword.SetSameSiteLax();
            cookieLoginUserNameAndPassword.Expires = DateTime.Now.AddDays(365);
            // Three GUIDs in "N" form separated by single spaces, in the order user Id, series,
            // token, which SplitRememberLoginCookieValue reads back.
            cookieLoginUserNameAndPassword.Value = rememberLogin.UserId.Value.ToString("N") + " " + rememberLogin.Series.Value.ToString("N") + " " + rememberLogin.Token.Value.ToString("N");
            context.Response.Cookies.Add(cookieLoginUserNameAndPassword);
        }

        #endregion
    }
}
