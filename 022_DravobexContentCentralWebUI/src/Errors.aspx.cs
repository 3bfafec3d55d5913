/*
 * Shows an error page built from an ErrorInfo object that has been placed in the current request's
 * HttpContext.Items. Localized "unknown error" text is written first and replaced only when that
 * object is found. Every value taken from the object is HTML-encoded before display.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI
{
    public partial class Errors : System.Web.UI.Page
    {
        #region Protected UI Controls

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label labelTitle;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Label labelDetails;

        #endregion

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad(e);

            Utility utility = new Utility();
            utility.ClientScripts.FrameScripts.BreakContentCentralFrames(this);

            ErrorInfo info = null;

            // HttpContext.Items lasts for only one request, so the info must be stored earlier in
            // this same request. A missing entry leaves info null and keeps the generic text.
            if (this.Context.Items["loaErrorInfo"] != null)
            {
                info = (ErrorInfo)this.Context.Items["loaErrorInfo"];
            }

            // These defaults are set unconditionally and overwritten below, so the labels never
            // stay blank when no info was passed.
            labelTitle.Text = this.GetLocalResourceObject("SR_UnknownError").ToString();
            labelError.Text = this.GetLocalResourceObject("SR_UnknownErrorContactAdmin").ToString();
            labelDetails.Text = "";

            if (info != null)
            {
                labelTitle.Text = GetHtmlFriendlyString(info.Title);
                labelError.Text = GetHtmlFriendlyString(info.Error);
                labelDetails.Text = GetHtmlFriendlyString(info.Details);
            }
        }

        // A utility method to ensure text is displayable in the view.
        private string GetHtmlFriendlyString( string In )
        {
            // Encoding happens before the newline swap, so the inserted break tags stay as markup
            // while any tags in the error text are shown literally; for example "a<b\nc" becomes
            // "a&lt;b<br>c".
            string html = Server.HtmlEncode(In);
            html = html.Replace("\n", "<br>");
            return html;
        }
    }
}
