/*
 * Backs the dashboard search widget. On a normal load it builds a SearchWidgetPresenter from the
 * query string; for Ajax calls a fresh instance is paired with the posted form data. CatalogName
 * writes into the catalogName element's InnerHtml, so the value is inserted as markup rather than
 * encoded text.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public partial class SearchWidget : Widget, SearchWidgetView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _presenter = new SearchWidgetPresenter(this, Request.QueryString);
        }

        /// <summary>
        /// A new instance rather than this one, with isAjax true so the presenter works from
        /// formData alone.
        /// </summary>
        public override MaterialDesignPresenter  Ajax_GetPresenter(NameValueCollection formData)
        {
            return new SearchWidgetPresenter(new SearchWidget(), formData, true);
        }

        /// <summary>
        /// Write-only. The value goes into InnerHtml unencoded, so any markup characters in it are
        /// rendered as HTML.
        /// </summary>
        public String CatalogName
        {
            set
            {
                catalogName.InnerHtml = value;
            }
        }
    }
}
