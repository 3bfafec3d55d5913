using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    /// <summary>
    /// Approval history page.
    /// </summary>
    public interface HistoryQueueView_I : IViewBase
    {
    }
}
