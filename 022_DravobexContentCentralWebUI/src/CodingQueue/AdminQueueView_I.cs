using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.CodingQueue
{
    /// <summary>
    /// Coding queue administration page.
    /// </summary>
    public interface AdminQueueView_I : IViewBase
    {
    }
}
