using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Folders
{
    /// <summary>
    /// Folders page that evaluates quick links.
    /// </summary>
    public interface FoldersView_I : IViewBase
    {
    }
}
