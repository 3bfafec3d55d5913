using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    /// <summary>
    /// Approval queue administration page.
    /// </summary>
    public interface AdminQueueView_I : IViewBase
    {
    }
}
