/*
 * User-control view contract for rotating direct-scan pages: the caller injects startup script
 * text, sets button, confirmation and total texts, can turn off rendering, and can read the
 * items-total text back.
 */
using System;

using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface RotateDirectScanPageView_I : IUserControlViewBase
    {
        void AddScriptContentToInitialScriptsContainer(string scriptContent);

        //
        // Properties
        //
        string SubmitButtonText
        {
            set;
        }
        string ConfirmationMessage
        {
            set;
        }
        string ItemsTotalText
        {
            get;
            set;
        }
        bool DoNotRender
        {
            set;
        }
        //
    }
}
