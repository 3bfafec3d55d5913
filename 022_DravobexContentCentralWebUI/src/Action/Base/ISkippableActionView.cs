/*
 * Extends the user-control view contract with text pushed in by the caller (a skip message and a
 * submit button label), plus an items-remaining text that can also be read back.
 */
using System;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Action.Base
{
    public interface ISkippableActionView : IUserControlViewBase
    {
        //
        // Properties
        //
        string SkipMessage
        {
            set;
        }
        string SubmitButtonText
        {
            set;
        }
        string ItemsRemainText
        {
            get;
            set;
        }
        //
    }
}
