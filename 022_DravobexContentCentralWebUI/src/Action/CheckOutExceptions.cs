/*
 * Two message-only exception types that CheckOutPresenter.Ajax_GetContent catches separately from
 * its general handler, which logs, so expected refusals are shown without being logged.
 */
using System;

namespace Dravobex.ContentCentral.WebUI.Action
{
    internal sealed class CheckOutNotPermittedException : Exception
    {
        public CheckOutNotPermittedException(string message) : base(message)
        {
        }
    }

    internal sealed class DocumentOnApprovalProcessException : Exception
    {
        public DocumentOnApprovalProcessException(string message) : base(message)
        {
        }
    }
}
