/*
 * View contract whose single method redirects to the capture page to append to or replace a
 * document.
 */
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface AppendReplaceDirectScanView_I : WebUI.Base.IUserControlViewBase
    {
        void RedirectToCapturePage(bool isAppend, Guid documentId, string originalUrl);
    }
}
