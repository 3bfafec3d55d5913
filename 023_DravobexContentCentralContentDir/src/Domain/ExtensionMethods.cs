/*
 * Adds IsAdmin to a Windows identity: true when its principal is in the built-in Administrators
 * role.
 */
using System.Security.Principal;

namespace Dravobex.ContentCentral.ContentDirector.Domain
{
    public static class ExtensionMethods
    {
        public static bool IsAdmin(this WindowsIdentity windowsIdentity)
        {
            return new WindowsPrincipal(windowsIdentity).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
