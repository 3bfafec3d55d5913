/*
 * Approval queue page view; its one member is a redirect URL that is read and written.
 */
using System.Web;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    public interface ApprovalQueueView_I : IViewBase
    {
        //
        // Properties
        //
        string PageRedirectUrl { get; set; }
        //
    }
}
