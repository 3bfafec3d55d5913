using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    /// <summary>
    /// Copy and cut dialogs; the presenter reads the chosen content item and the session.
    /// </summary>
    public interface CopyAndCutView_I : IUserControlViewBase
    {
    }
}
