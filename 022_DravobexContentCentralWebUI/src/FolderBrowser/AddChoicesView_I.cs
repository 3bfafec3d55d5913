using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    /// <summary>
    /// Add-choices dialog.
    /// </summary>
    public interface AddChoicesView_I : IUserControlViewBase
    {
    }
}
