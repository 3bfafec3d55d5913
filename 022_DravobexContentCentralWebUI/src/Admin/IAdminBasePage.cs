/*
 * Page contract with a single operation that clears session parameters.
 */
namespace Dravobex.ContentCentral.WebUI.Admin
{
    public interface IAdminBasePage
    {
        void RemoveSessionParms();
    }
}
