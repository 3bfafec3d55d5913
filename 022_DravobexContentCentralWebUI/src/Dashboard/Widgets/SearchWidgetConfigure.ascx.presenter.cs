/*
 * Drives the search widget's configuration box. A normal load fills the catalog list and
 * preselects the saved catalog, if a dashboard item exists. Any Ajax call saves the chosen
 * catalog, either by creating a new search widget item or by updating the existing one. It then
 * returns a script that hides the action box and reloads the page.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using static Dravobex.ContentCentral.BusinessObjects.UserDashboardItem;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public class SearchWidgetConfigurePresenter : Base.WidgetPresenter
    {
        private SearchWidgetConfigureView_I _localView { get; set; }

        public SearchWidgetConfigurePresenter(SearchWidgetConfigureView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
            if (!isAjax)
            {
                _localView.CatalogList = new OnDemandComboBoxCatalogDataSource(_currentUser);
                SetExistingItemValues();
            }
        }

        /// <summary>
        /// Returns without changes when there is no saved dashboard item, as when a new widget is
        /// being configured.
        /// </summary>
        public void SetExistingItemValues()
        {
            if (_UserDashboardItem == null)
            {
                return;
            }
            Dravobex.ContentCentral.BusinessObjects.UserDashboardItem.SearchWidget searchWidget = _UserDashboardItem.Widget as Dravobex.ContentCentral.BusinessObjects.UserDashboardItem.SearchWidget;

            _localView.CatalogId = searchWidget.CatalogId;
        }

        /// <summary>
        /// Saves on every Ajax call, with no event type check. A null CatalogId is passed on
        /// unchanged to the new or existing widget.
        /// </summary>
        public override String Ajax_GetContent(String targetTypeOptional)
        {
            if (_localView.UserDashboardItem == null)
            {
                UserDashboardItem.CreateAndSaveNewSearchWidget(_currentUser.Id.Value, _localView.CatalogId);
            }
            else
            {
                (_localView.UserDashboardItem.Widget as Dravobex.ContentCentral.BusinessObjects.UserDashboardItem.SearchWidget).CatalogId = _localView.CatalogId;
                _localView.UserDashboardItem.Save();
            }

            return HtmlHelper.GetScriptElementAsString(Core.Ajax_GetHideActionBoxString() + Core.Ajax_GetReloadCurrentPageFunctionString());
        }
    }
}
