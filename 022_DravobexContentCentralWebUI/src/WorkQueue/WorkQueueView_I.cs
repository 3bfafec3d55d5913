using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
    /// <summary>
    /// Work queue page.
    /// </summary>
    public interface WorkQueueView_I : IViewBase
    {
    }
}
