using Dravobex.ContentCentral.BusinessObjects;
using System;

namespace Dravobex.ContentCentral.WebUI.Mobile
{
  /// <summary>
  /// Base class for pages in the mobile section.  This page overrides
  /// OnInit to force the page to know that it is the mobile section.
  /// </summary>
  public class MobileSecurityBasePage : SecurityBasePage
  {
    protected override void OnInit(EventArgs e)
    {
      _isMobile = true;
      base.OnInit(e);
    }

    protected override void SetDefaultFramesetUrl() { }
  }
}
