/*
 * User-control view whose only operation redirects to the history of a given content item.
 */
using Dravobex.ContentCentral.WebUI.Base;
using System;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface ViewHistoryView_I : IUserControlViewBase
    {
        void RedirectToDocumentHistory(Guid contentItemId);
    }
}
