/*
 * Code-behind for the signature-queue dashboard widget. On load it creates the presenter, which
 * fetches signature requests and passes each one back through AddSignatory. It then makes the
 * primary container clickable so that it opens the signature queue page. Signatory controls go
 * into the element with class "signatories" inside the primary container.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.SignatureQueue;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public class SignatureQueueWidget : Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base.Widget, SignatureQueueWidgetView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The presenter is built after the base load because its constructor immediately calls
            // AddSignatory, which needs the primary container.
            _presenter = new SignatureQueueWidgetPresenter(this, Request.QueryString, isAjax: false);

            var container = GetPrimaryContainer();

            if (container != null)
            {
                container.Attributes.Add("onclick",
                    $"dashboard_widget_click('{VirtualPathUtility.ToAbsolute("~/SignatureQueue/SignatureQueue.aspx")}');");
            }
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // An Ajax presenter on a fresh, unattached instance; its Ajax_GetContent returns null.
            return new SignatureQueueWidgetPresenter(new SignatureQueueWidget(), formData, isAjax: true);
        }

        public void AddSignatory(Control signatory)
        {
            var mainContainer = this.GetPrimaryContainer();
            if (mainContainer != null)
            {
                // If the container or the "signatories" element is missing, the signatory control
                // is dropped without an error.
                var container = HtmlHelper.GetGenericControlByClassName(mainContainer.Controls, "signatories");
                container?.Controls.Add(signatory);
            }
        }
    }
}
