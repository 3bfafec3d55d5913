/*
 * QuickBooks Online integration view: six pane flags and the authorization URL can only be
 * written, and the sandbox flag is the only value that can be read back.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin.Integration.QuickBooksOnline
{
    public interface IntegrationView_I : IViewBase
    {
        bool ShowAuthorizationRequiredPane { set; }
        bool ShowConnectPane { set; }
        bool ShowConnectedPane { set; }
        bool ShowDisconnectPane { set; }
        bool ShowRemovePane { set; }
        bool ShowSandboxPane { set; }

        string AuthUrl { set; }

        bool UseSandbox { get; set; }
    }
}
