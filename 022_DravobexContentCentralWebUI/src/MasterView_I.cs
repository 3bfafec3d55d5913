/*
 * Master page view that exposes a deploy flag, takes a settings script and a mobile flag, and
 * reports exceptions.
 */
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI
{
    public interface MasterView_I
    {
        bool ShouldContentDirectorBeDeployed { get; }

        string ContentDirectorSettingsJavaScript { set; }

        void LogAndShowException(Exception ex);

        string BrowserIsMobile { set; }
    }
}
