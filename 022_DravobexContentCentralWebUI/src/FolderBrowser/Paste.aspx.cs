/*
 * Shows the result of a paste, either as the full error view or as a bare script. The presenter is
 * created on load and sets the write-only properties below. Render then reads the flag and script
 * it left to choose the output. State flows only from the presenter into this control.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public partial class Paste : UserControlViewBase, PasteView_I
    {
        #region Fields
        private bool _errorOccurredNeedsToRender = false;
        private string _pasteSuccessScript;
        #endregion

        #region Page Functions
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Created after base.OnLoad and given the query string. Whichever setters it calls
            // decide what Render writes later.
            this._presenter = new PastePresenter(this, Request.QueryString);
        }
        /// <summary>
        /// With no error flagged, the control's own markup is skipped entirely and only the stored
        /// script string is written to the response.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            //need this here to stop actual rendering of items.
            if (this._errorOccurredNeedsToRender)
            {
                base.Render(writer);
                return;
            }
            writer.Write(this._pasteSuccessScript);
        }
        #endregion

        #region Properties
        public string ErroredFileList
        {
            set
            {
                // Assigned as raw HTML, unlike MainMessage, which is HTML-encoded before display,
                // so the value set here is treated as markup.
                this.div_errorFileList.InnerHtml = value;
            }
        }
        public string MainMessage
        {
            set
            {
                this.Literal1.Text = HttpUtility.HtmlEncode(value);
            }
        }
        public bool ErrorOccurredNeedsToRender
        {
            set
            {
                this._errorOccurredNeedsToRender = value;
            }
        }
        public string PasteSuccessScript
        {
            set
            {
                this._pasteSuccessScript = value;
            }
        }
        #endregion
    }
}
