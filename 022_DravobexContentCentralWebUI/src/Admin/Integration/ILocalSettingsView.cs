namespace Dravobex.ContentCentral.WebUI.Admin.Integration
{
    /// <summary>
    /// Marks the integration views whose settings are kept on this server (Sage 50, QuickBooks
    /// Online); their presenters need nothing beyond the view's own members.
    /// </summary>
    public interface ILocalSettingsView
    {
    }
}
