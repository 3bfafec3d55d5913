/*
 * Presenter for the configuration dialog of the global-field search widget. On a normal load it
 * fills the global-field picker. When an existing dashboard item is being edited, it also preloads
 * that item's field, the catalogs available for that field and the saved catalog selection. Ajax
 * posts carry an event type: fieldChanged returns a script that reloads the catalog list for the
 * chosen field. The create event resolves the selected catalog ids to names, then creates a new
 * dashboard item or updates and saves the existing one, and finally closes the dialog and reloads
 * the page.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.SessionState;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public class GlobalFieldSearchWidgetConfigurePresenter : WidgetPresenter
    {
        public GlobalFieldSearchWidgetConfigurePresenter(GlobalFieldSearchWidgetConfigureView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;

            // Pickers are filled only for full page loads; Ajax requests work from posted form
            // data alone.
            if (!isAjax)
            {
                _localView.GlobalFieldList = new OnDemandComboBoxGlobalFieldDataSource(_currentUser);
                SetExistingItemValues();
            }
        }

        public void SetExistingItemValues()
        {
            // Nothing to preload when a new widget is being configured rather than an existing one
            // edited.
            if (_UserDashboardItem == null) { return; }

            UserDashboardItem.GlobalFieldSearchWidget w = _UserDashboardItem.Widget as UserDashboardItem.GlobalFieldSearchWidget;

            _localView.GlobalFieldId = w.GlobalFieldId;
            _localView.CatalogList = new OnDemandComboBox2dDataTableDataSource(GetCatalogListDataTable(w.GlobalFieldId));
            _localView.CatalogIdsAndNames = w.CatalogIdsAndNames;
        }

        /// <summary>
        /// Builds the two-column table the combo box expects, with the catalog name in column 0 and
        /// the id string in column 1. It is limited to catalogs that the current user can search
        /// and that contain the given global field.
        /// </summary>
        private DataTable GetCatalogListDataTable(Guid globalFieldId)
        {
            CatalogCollection catalogs = new CatalogCollection();
            catalogs.LoadCatalogsWhereUserCanSearchDocumentsAndGlobalFieldExists(_currentUser.Id.Value, globalFieldId);
            DataTable dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
            foreach (Catalog catalog in catalogs)
            {
                DataRow newRow = dt.NewRow();
                newRow[0] = catalog.Name;
                newRow[1] = catalog.Id.Value.ToString();
                dt.Rows.Add(newRow);
            }
            return dt;
        }

        private string GetCatalogListScriptContent(Guid globalFieldId)
        {
            // Produces client script that repopulates the catalog combo box on the page, capped at
            // DocumentPropertiesHelper._maxListItems entries.
            return DocumentPropertiesHelper.GetOnDemandComboBoxReloadString(_localView.GetCatalogListId(), GetCatalogListDataTable(globalFieldId), null, DocumentPropertiesHelper._maxListItems);
        }
        

        #region Ajax

        enum EventType { fieldChanged, create }
        /// <summary>
        /// Returns null when the form has no event type or one matching no EventType name. The
        /// generic Enum.TryParse is case-sensitive, so "create" maps to EventType.create while
        /// "Create" yields null.
        /// </summary>
        private EventType? GetEventType(NameValueCollection formData)
        {
            string eventType = KeyValueUtility.GetEventTypeFromCollection(formData); if (string.IsNullOrEmpty(eventType)) { return null; }
            EventType val;
            if (Enum.TryParse<EventType>(eventType, out val)) { return val; }
            return null;
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // A global field must be chosen before either event is handled; without one, both
            // events end in an exception.
            if (!_localView.GlobalFieldId.HasValue) { throw new Exception(Properties.Resources.exception_GlobalFieldIsRequired); }

            // A missing or unknown event produces no content.
            EventType? et = GetEventType(_formData); if(!et.HasValue) { return null; }
            switch (et.Value)
            {
                case EventType.fieldChanged:
                    Guid gf_id = _localView.GlobalFieldId.Value;
                    return HtmlHelper.GetScriptElementAsString(GetCatalogListScriptContent(gf_id));
                case EventType.create:
                    List<UserDashboardItem.Entry_GuidNullable_String> CatalogIdsAndNames = new List<UserDashboardItem.Entry_GuidNullable_String>();
                    if (_localView.CatalogIds != null && _localView.CatalogIds.Count > 0)
                    {
                        // Ids whose catalog fails to load are skipped, so the saved list can be
                        // shorter than the selection; an empty selection saves an empty list.
                        foreach(Guid catalog_id in _localView.CatalogIds)
                        {
                            Catalog cat = new Catalog();
                            if(cat.LoadByPrimaryKey(catalog_id))
                            {
                                CatalogIdsAndNames.Add(new UserDashboardItem.Entry_GuidNullable_String(catalog_id, cat.Name));
                            }
                        }
                    }
                    // No dashboard item on the view means the dialog is creating a widget rather
                    // than editing one.
                    if (_localView.UserDashboardItem == null)
                    {
                        UserDashboardItem.CreateAndSaveNewGlobalFieldSearchWidget(_currentUser.Id.Value, _localView.GlobalFieldId.Value, CatalogIdsAndNames);
                    }
                    else
                    {
                        ((UserDashboardItem.GlobalFieldSearchWidget)_localView.UserDashboardItem.Widget).GlobalFieldId = _localView.GlobalFieldId.Value;
                        ((UserDashboardItem.GlobalFieldSearchWidget)_localView.UserDashboardItem.Widget).CatalogIdsAndNames = CatalogIdsAndNames;
                        _localView.UserDashboardItem.Save();
                    }
                    // Hides the action box and reloads the page so the dashboard shows the new or
                    // changed widget.
                    return HtmlHelper.GetScriptElementAsString(Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxString() + Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageFunctionString());
            }
            return null;
        }

        #endregion
        #region Helper Properties

        private GlobalFieldSearchWidgetConfigureView_I _localView { get; set; }

        #endregion
    }
}
