using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    /// <summary>
    /// View for the integrations admin page; the presenter only fills the card list through the
    /// common page members.
    /// </summary>
    public interface AdminIntegrationsView_I : IViewBase
    {
    }
}
