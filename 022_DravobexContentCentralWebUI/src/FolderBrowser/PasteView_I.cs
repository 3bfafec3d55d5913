/*
 * Paste result view that takes the errored file list, the main message, an error flag and success
 * script.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public interface PasteView_I : IUserControlViewBase
    {
        string ErroredFileList { set; }
        string MainMessage { set; }
        bool ErrorOccurredNeedsToRender { set; }
        string PasteSuccessScript { set; }
    }
}
