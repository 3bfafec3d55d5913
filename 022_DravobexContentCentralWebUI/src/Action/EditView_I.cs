/*
 * Edit view whose single setter receives a launch script from the presenter.
 */
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface EditView_I : WebUI.Base.IUserControlViewBase
    {
        // data-out

        string LaunchContentDirectorScript { set; }
    }
}
