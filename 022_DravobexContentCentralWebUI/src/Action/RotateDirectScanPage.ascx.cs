/*
 * Web user control for rotating direct-scan images. On load it builds a
 * RotateDirectScanPagePresenter from the query string, and that presenter rotates the images and
 * queues refresh scripts through AddScriptContentToInitialScriptsContainer. The presenter drives
 * the page through the view-interface setters below, which write straight into the markup
 * controls. DoNotRender lets it suppress all output.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;
using GdPicture14;
using Dravobex.ContentCentral.WebUI.CaptureNew;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class RotateDirectScanPage : UserControlViewBase, RotateDirectScanPageView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The presenter does all of its rotation work inside its constructor, so every image
            // is rotated and its refresh script queued before Render runs.
            _presenter = new RotateDirectScanPagePresenter(this, this.Request.QueryString);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // When the presenter has set DoNotRender, the whole control is left out of the
            // response, including any scripts queued in initialScriptContent.
            if (_doNotRender) return;
            base.Render(writer);
        }
        
        public void AddScriptContentToInitialScriptsContainer(string scriptContent)
        {
            // Each call appends one more script element, so the scripts appear in the page in the
            // order they were added.
            initialScriptContent.Controls.Add(HtmlHelper.GetScriptAsControl(scriptContent));
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // On the Ajax path a fresh control instance, not placed on any page, serves as the
            // view. Passing isAjax true makes the presenter skip its checks and the rotation step.
            return new RotateDirectScanPagePresenter(new RotateDirectScanPage(), formData, true);
        }

        #region Properties (RotateDirectScanPageView_I)
        public string SubmitButtonText
        {
            set
            {
                // The button group may lack this button; in that case the text is not applied and
                // nothing throws.
                Button button_submit = (Button)__actionbox_buttons.GetButtonById("button_submit");
                
                if (button_submit != null)
                {
                    button_submit.Text = value;
                }
            }
        }

        public string ConfirmationMessage
        {
            set
            {
                span_confirmationMessage.InnerHtml = value;
            }
        }

        public string ItemsTotalText
        {
            get
            {
                return __actionbox_footertext.InnerHtml;
            }
            set
            {
                __actionbox_footertext.InnerHtml = value;
            }
        }

        public string AdditionalFormDataOnConfirmButtonClick
        {
            set
            {
                _additionalFormDataOnConfirmButtonClick = value;
            }
        }

        public bool DoNotRender
        {
            set
            {
                _doNotRender = value;
            }
        }
        #endregion

        #region Fields
        private string _additionalFormDataOnConfirmButtonClick;

        private bool _doNotRender = false;
        #endregion
    }
}
