/*
 * Code-behind of the download action box. OnLoad builds a DownloadPresenter from the query string.
 * The write-only view properties store error markup, an error flag and a ready script. At render
 * time the control outputs its own markup only when the error flag is set; otherwise it writes
 * just the ready script.
 */
using System;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ContentCentral.WebUI.Base;

using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class Download : UserControlViewBase, DownloadView_I
    {
        private bool _errorOccurredNeedsToRender = false;
        private string _downloadReadyScript = null;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            _presenter = new DownloadPresenter(this, Request.QueryString);
        }

        /// <summary>
        /// When the flag is unset and no script was set, writing the null string outputs nothing.
        /// </summary>
        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            if (_errorOccurredNeedsToRender)
            {
                base.Render(writer);
                return;
            }

            writer.Write(_downloadReadyScript);
        }

        public string ErrorMessage { set { div_errorMessage.InnerHtml = value; } }

        public string ErroredFileList { set { div_errorFileList.InnerHtml = value; } }

        public bool ErrorOccurredNeedsToRender { set { _errorOccurredNeedsToRender = value; } }
        
        public string DownloadReadyScript { set { _downloadReadyScript = value; } }
    }
}
