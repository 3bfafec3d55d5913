/*
 * Keeps a short-lived session record that lets an eligible local user change an expired password.
 * Begin checks eligibility, creates a random 32-byte token encoded as base64, clears any pending
 * MFA login and stores the record. Read returns the record only while it is less than 10 minutes
 * old and has fewer than 5 failed attempts, and otherwise removes it. Before acting, callers can
 * use Matches to reject a user whose account or password changed, and VerifyToken to compare a
 * submitted token in constant time.
 */
using System;
using System.Security.Cryptography;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Security
{
    [Serializable]
    internal sealed class PendingExpiredPasswordChange
    {
        private const string SessionKey = "ContentCentral.PendingExpiredPasswordChange";
        /// <summary>
        /// The failure count lives inside the session object, so RecordFailedAttempt affects the
        /// object that later Read calls see.
        /// </summary>
        private int failedAttempts;

        public Guid UserId { get; private set; }
        public DateTime? PasswordModifiedUtc { get; private set; }
        public DateTime CreatedUtc { get; private set; }
        public string Token { get; private set; }

        public static PendingExpiredPasswordChange Begin(HttpSessionState session, User user)
        {
            if (session == null || !Eligible(user))
                throw new InvalidOperationException("An active local account that can change its password is required.");
            var bytes = new byte[32];
            // 32 random bytes encode to a 44-character base64 token.
            using (var random = RandomNumberGenerator.Create()) random.GetBytes(bytes);
            var pending = new PendingExpiredPasswordChange
            {
                UserId = user.Id.Value,
                PasswordModifiedUtc = user.PasswordModifiedUtc,
                CreatedUtc = DateTime.UtcNow,
                Token = Convert.ToBase64String(bytes)
            };
            // Clearing the MFA state keeps at most one of the two pending flows in the session.
            PendingMfaLogin.Clear(session);
            session[SessionKey] = pending;
            return pending;
        }

        public static PendingExpiredPasswordChange Read(HttpSessionState session, DateTime nowUtc)
        {
            var pending = session?[SessionKey] as PendingExpiredPasswordChange;
            if (pending == null)
                return null;
            var age = nowUtc - pending.CreatedUtc;
            // A negative age, as when the clock moved back, also expires the record. An age of
            // exactly 10 minutes counts as expired, and so does a fifth recorded failure.
            if (age < TimeSpan.Zero || age >= TimeSpan.FromMinutes(10) || pending.failedAttempts >= 5)
            {
                Clear(session);
                return null;
            }
            return pending;
        }

        public bool Matches(User user)
        {
            // The nullable timestamps compare equal when both are null, and differ as soon as the
            // password has been changed since Begin.
            return Eligible(user) && user.Id == UserId && user.PasswordModifiedUtc == PasswordModifiedUtc;
        }

        public bool VerifyToken(string token)
        {
            // A null token or a wrong length fails at once. Only the length, not the content,
            // affects how long this takes.
            if (token == null || token.Length != Token.Length)
                return false;
            int difference = 0;
            // XOR results are ORed over every character, so the loop does not stop at the first
            // mismatch.
            for (int i = 0; i < token.Length; i++)
                difference |= token[i] ^ Token[i];
            return difference == 0;
        }

        public void RecordFailedAttempt() { failedAttempts++; }

        public static void Clear(HttpSessionState session) { session?.Remove(SessionKey); }

        /// <summary>
        /// Disabled and AllowChangePassword must be exactly false and true, so null values fail.
        /// Accounts linked to Active Directory are excluded.
        /// </summary>
        private static bool Eligible(User user)
        {
            return user != null && user.Id.HasValue && user.Disabled == false &&
                user.AllowChangePassword == true && !user.ActiveDirectoryId.HasValue &&
                !user.ActiveDirectoryDomainId.HasValue;
        }
    }
}
