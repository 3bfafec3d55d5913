/*
 * Copy action control: each load builds a CopyAndCutPresenter in copy mode, with isCut false, from
 * the request's query string.
 */
namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    using System;

    using Dravobex.ContentCentral.WebUI.Base;

    public class Copy : UserControlViewBase, CopyAndCutView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _presenter = new CopyAndCutPresenter(this, false, Request.QueryString);
        }
    }
}
