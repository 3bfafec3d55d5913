using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
    /// <summary>
    /// Work queue administration page.
    /// </summary>
    public interface AdminQueueView_I : IViewBase
    {
    }
}
