using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System;
using System.Collections.Specialized;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Search tile for one catalog: shows the catalog and opens the power search on it with the
    /// text typed in the tile ("ft", as the power search reads it).
    /// </summary>
    public class SearchWidgetPresenter : WidgetPresenter
    {
        public SearchWidgetPresenter(SearchWidgetView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;
            if (!isAjax)
            {
                // The setup panel opened to edit this tile.
                _localView.UpdateWidgetUserControlPath = "~/Dashboard/Widgets/SearchWidgetConfigure.ascx";

                UserDashboardItem.SearchWidget w = _UserDashboardItem?.Widget as UserDashboardItem.SearchWidget;
                if (w != null) { _localView.CatalogName = HttpUtility.HtmlEncode(w.CatalogName); }
            }
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            if (_UserDashboardItem == null) { throw new Exception(Resources.exception_CannotDetermineUserDashboardItem); }

            UserDashboardItem.SearchWidget w = _UserDashboardItem.Widget as UserDashboardItem.SearchWidget;
            NameValueCollection query = new NameValueCollection();
            // A tile without a catalog searches the catalogs the power search starts with.
            if (w != null && w.CatalogName != null) { query.Add("c", w.CatalogName); }
            if (!string.IsNullOrEmpty(_formData["ft"])) { query.Add("ft", _formData["ft"]); }
            return Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetRedirectScript("~/NewSearch/PowerSearch.aspx" + KeyValueUtility.GetUrlEncodedQueryString(query), true);
        }

        private SearchWidgetView_I _localView { get; set; }
    }
}
