/*
 * Download view that takes an error message, the failed files, whether the error renders, and a
 * script to run when the download is ready.
 */
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface DownloadView_I : WebUI.Base.IUserControlViewBase
    {
        string ErrorMessage { set; }
        string ErroredFileList { set; }
        bool ErrorOccurredNeedsToRender { set; }
        string DownloadReadyScript { set; }
    }
}
