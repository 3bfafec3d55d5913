using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.CodingQueue
{
    /// <summary>
    /// Coding queue page.
    /// </summary>
    public interface CodingQueueView_I : IViewBase
    {
    }
}
