using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.NewSearch
{
    /// <summary>
    /// Search results page.
    /// </summary>
    public interface SearchView_I : IViewBase
    {
    }
}
