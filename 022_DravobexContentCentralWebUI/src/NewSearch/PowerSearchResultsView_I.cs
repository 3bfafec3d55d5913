using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.NewSearch
{
    /// <summary>
    /// Power search results page.
    /// </summary>
    public interface PowerSearchResultsView_I : IViewBase
    {
    }
}
