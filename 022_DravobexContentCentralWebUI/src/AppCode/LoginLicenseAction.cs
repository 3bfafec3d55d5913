/*
 * Results of a login license check: allow, redirect to registration, or block the login.
 */
namespace Dravobex.ContentCentral.WebUI.AppCode
{
    public enum LoginLicenseAction
    {
        Allow,
        RedirectToRegister,
        BlockLogin,
    }
}
