namespace Dravobex.ContentCentral.WebUI.Base
{
    /// <summary>
    /// Marks a page that a guest user may open; other pages redirect guests to the guest login.
    /// </summary>
    public interface IAllowGuestUserAccess
    {
    }
}
