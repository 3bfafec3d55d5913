/*
 * Combines CheckOutInView_I with ISkippableActionView and adds only a write-only ViewType.
 */
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Base;
using System;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface UploadRevisionView_I : CheckOutInView_I, ISkippableActionView
    {
        UploadRevisionViewType ViewType { set; }
    }
}
