/*
 * Chooses the Windows security identifier that should own machine-protected state, and checks an
 * existing owner against it. GetTrustedCurrentOwner reads the current token and whether it holds
 * the Administrator role, then passes both to SelectTrustedOwner. SelectTrustedOwner returns the
 * LocalSystem SID for the system account, the Administrators group SID for an administrator, and
 * throws otherwise. IsTrustedOwner accepts only those two SIDs.
 */
using System;
using System.Security.Principal;

namespace Dravobex.ContentCentral.MachineSecurity
{
    internal static class MachineProtectedStoreSecurity
    {
        /// <summary>
        /// The running process's owner is trusted only when LocalSystem or an elevated
        /// administrator.
        /// </summary>
        /// <exception cref="UnauthorizedAccessException">
        /// The current identity cannot create machine-protected files.
        /// </exception>
        internal static SecurityIdentifier GetTrustedCurrentOwner()
        {
            using (var identity = System.Security.Principal.WindowsIdentity.GetCurrent())
            {
                // The identity is disposed on leaving the using block, so the role check has to
                // finish inside it.
                return SelectTrustedOwner(
                    identity?.User,
                    identity != null
                    && new WindowsPrincipal(identity).IsInRole(
                        WindowsBuiltInRole.Administrator));
            }
        }

        internal static SecurityIdentifier SelectTrustedOwner(
            SecurityIdentifier user,
            bool isAdministrator)
        {
            // LocalSystem is checked first, so the system account gets its own SID even when it
            // also holds the Administrator role.
            if (user != null && user.Equals(LocalSystem))
                return LocalSystem;
            // An administrator gets the group SID, not its own user SID.
            if (isAdministrator)
                return Administrators;
            throw new UnauthorizedAccessException(
                "Machine-protected state must be created by LocalSystem or an "
                + "elevated administrator token.");
        }

        internal static bool IsTrustedOwner(IdentityReference owner)
        {
            // An owner given as an NTAccount name, not a SecurityIdentifier, fails the pattern and
            // is rejected.
            return owner is SecurityIdentifier sid
                && (sid.Equals(LocalSystem) || sid.Equals(Administrators));
        }

        internal static readonly SecurityIdentifier LocalSystem =
            new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);

        internal static readonly SecurityIdentifier Administrators =
            new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
    }
}
