/*
 * Code-behind for the coding-queue dashboard widget. On load it creates the presenter, which
 * fetches queue items and passes each one back through AddItem. It then makes the whole primary
 * container clickable so that it opens the coding queue page. Items go into the element with class
 * "cqItems" inside the primary container.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.CodingQueue;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public class CodingQueueWidget : Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base.Widget, CodingQueueWidgetView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this._presenter = new CodingQueueWidgetPresenter(this, this.Request.QueryString, false);

            var container = GetPrimaryContainer();

            if (container != null)
            {
                container.Attributes.Add("onclick",
                    $"dashboard_widget_click('{VirtualPathUtility.ToAbsolute("~/CodingQueue/CodingQueue.aspx")}');");
            }
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // An Ajax presenter on a fresh, unattached instance; its Ajax_GetContent returns null.
            return new CodingQueueWidgetPresenter(new CodingQueueWidget(), formData, true);
        }

        public void AddItem(Control item)
        {
            var mainContainer = this.GetPrimaryContainer();
            if (mainContainer != null)
            {
                // If the container or the "cqItems" element is missing, the item is dropped
                // without an error.
                var container = HtmlHelper.GetGenericControlByClassName(mainContainer.Controls, "cqItems");
                container?.Controls.Add(item);
            }
        }
    }
}
