/*
 * Cut action control: each load builds a CopyAndCutPresenter in cut mode, with isCut true, from
 * the request's query string.
 */
namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    using System;

    using Dravobex.ContentCentral.WebUI.Base;

    public class Cut : UserControlViewBase, CopyAndCutView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _presenter = new CopyAndCutPresenter(this, true, Request.QueryString);
        }
    }
}
