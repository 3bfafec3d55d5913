/*
 * Keeps a session record that a user has passed the first login step and must finish MFA within 5
 * minutes. Begin clears older pending state and the recent sensitive-authentication mark. It then
 * stores the record plus separate keys for domain, user name and keep-logged-in, and adds
 * SSO-specific keys only when fromSso is true. Read drops expired or empty records. Matches checks
 * again that the account is still enabled, still uses MFA and has the same password timestamp.
 * Clear removes every key that Begin can set.
 */
using System;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Security
{
    [Serializable]
    internal sealed class PendingMfaLogin
    {
        private const string SessionKey = "ContentCentral.PendingMfaLogin";

        public Guid UserId { get; private set; }
        public DateTime? PasswordModifiedUtc { get; private set; }
        public DateTime CreatedUtc { get; private set; }
        public bool KeepLoggedIn { get; private set; }

        public static void Begin(HttpSessionState session, User user, string domain, bool keepLoggedIn, bool fromSso)
        {
            // Only Disabled == true is rejected here, so a null Disabled value is allowed.
            if (session == null || user == null || !user.Id.HasValue || user.Disabled == true || !user.IsMfaEnabled)
                throw new InvalidOperationException("A verified active account with MFA is required.");

            // Clearing first removes leftover SSO keys from an earlier attempt, even when this
            // attempt does not come from SSO.
            Clear(session);
            // Removing the timestamp means a completed MFA step has to mark recent sensitive
            // authentication again.
            session.Remove(WebSessionKeys.WebSession_RecentSensitiveAuthenticationUtc_DateTime);
            session[SessionKey] = new PendingMfaLogin
            {
                UserId = user.Id.Value,
                PasswordModifiedUtc = user.PasswordModifiedUtc,
                CreatedUtc = DateTime.UtcNow,
                KeepLoggedIn = keepLoggedIn
            };
            // A null domain is stored as an empty string, here and in the SSO key below.
            session["MfaPending_Domain"] = domain ?? String.Empty;
            session["MfaPending_Username"] = user.UserName;
            session["MfaPending_KeepLoggedIn"] = keepLoggedIn;
            if (fromSso)
            {
                session[WebSessionKeys.WebSession_SsoMfaPending_UserName] = user.UserName;
                session[WebSessionKeys.WebSession_SsoMfaPending_Domain] = domain ?? String.Empty;
            }
        }

        public static PendingMfaLogin Read(HttpSessionState session, DateTime nowUtc)
        {
            var pending = session?[SessionKey] as PendingMfaLogin;
            if (pending == null)
                return null;

            var age = nowUtc - pending.CreatedUtc;
            // An age of exactly 5 minutes counts as expired. A negative age or an empty user id
            // also discards the record.
            if (pending.UserId == Guid.Empty || age < TimeSpan.Zero || age >= TimeSpan.FromMinutes(5))
            {
                Clear(session);
                return null;
            }
            return pending;
        }

        public bool Matches(User user)
        {
            // A null Disabled value counts as enabled. A different PasswordModifiedUtc means the
            // password changed after Begin.
            return user != null && user.Id == UserId && user.Disabled != true &&
                user.IsMfaEnabled && user.PasswordModifiedUtc == PasswordModifiedUtc;
        }

        public static void Clear(HttpSessionState session)
        {
            if (session == null)
                return;
            // This list matches the keys written by Begin, including the two SSO keys.
            foreach (string key in new[]
            {
                SessionKey, "MfaPending_Domain", "MfaPending_Username", "MfaPending_KeepLoggedIn",
                WebSessionKeys.WebSession_SsoMfaPending_UserName,
                WebSessionKeys.WebSession_SsoMfaPending_Domain
            })
            {
                session.Remove(key);
            }
        }
    }
}
