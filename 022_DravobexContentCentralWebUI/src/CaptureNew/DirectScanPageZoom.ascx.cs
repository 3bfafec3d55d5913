/*
 * Renders the zoomed direct-scan image inside an action box and serves as the view for
 * DirectScanPageZoomPresenter. On a normal load it hands the query string to a new presenter,
 * which loads the image and calls SetImageSource. On an AJAX request it builds a presenter around
 * a fresh, unbound instance with isAjax true, so no image is loaded.
 */
using System;
using Dravobex.ContentCentral.WebUI.MaterialDesign;
using System.Collections.Specialized;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    public class DirectScanPageZoom : Dravobex.ContentCentral.WebUI.Base.UserControlViewBase,
                                     DirectScanPageZoomView_I
    {
        #region Protected members that are automatically bound

        protected HtmlInputHidden actionbox_title;
        protected HtmlInputHidden msId;
        protected HtmlGenericControl __actionbox_body;
        protected HtmlImage img_directScanZoomed;

        #endregion //Protected members that are automatically bound


        #region Public members

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _presenter = new DirectScanPageZoomPresenter(this, Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            return new DirectScanPageZoomPresenter(new DirectScanPageZoom(), formData, true);
        }

        /// <summary>
        /// Returns the client id of the image element, which matches the bound field name, so
        /// callers can address the element.
        /// </summary>
        public string GetIdForImage()
        {
            return "img_directScanZoomed";
        }

        /// <summary>
        /// Expects a complete src value; the presenter passes a base64 data URI here.
        /// </summary>
        public void SetImageSource(string source)
        {
            img_directScanZoomed.Src = source;
        }

        #endregion //Public members
    }
}
