/*
 * Presenter for the global-field search widget on the dashboard. On a full page load it points the
 * widget's edit action at the configuration control and shows the field name in upper case. It
 * also builds the field's input control, with an id derived from the field id. On an Ajax search
 * it reads the posted value back through a control built with that same id. It then stores the
 * widget's catalogs and the field/value pair in session and returns a script that redirects to the
 * power-search results page.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.DocTypeField;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class GlobalFieldSearchWidgetPresenter : WidgetPresenter
    {
        #region Constructor

        const string _fieldControlIdPrefix = "globalFieldValue_";

        public GlobalFieldSearchWidgetPresenter(GlobalFieldSearchWidgetView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;
            if (!isAjax)
            {
                // Editing this widget opens the global-field search configuration control.
                _localView.UpdateWidgetUserControlPath = "~/Dashboard/Widgets/GlobalFieldSearchWidgetConfigure.ascx";

                UserDashboardItem.GlobalFieldSearchWidget w = _UserDashboardItem.Widget as UserDashboardItem.GlobalFieldSearchWidget;
                if (w != null) { _localView.GlobalFieldName = w.GlobalField.DisplayName.ToUpperInvariant(); }
                // Ajax_GetContent recomputes this same id from the field id, which is how the
                // posted value is found again.
                string globalFieldControlId = DocumentPropertiesHelper.GetDocTypeFieldControlId(w.GlobalFieldId);
                DocTypeFieldControlOperations gf_dtfco = new DocTypeFieldControlOperations(w.GlobalField, globalFieldControlId, null, false, true);
                _localView.CreateGlobalFieldControl(gf_dtfco, globalFieldControlId);
            }
        }
        #endregion
        #region Ajax

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            if (_UserDashboardItem == null) { throw new Exception(Resources.exception_CannotDetermineUserDashboardItem); }

            UserDashboardItem.GlobalFieldSearchWidget w = _UserDashboardItem.Widget as UserDashboardItem.GlobalFieldSearchWidget;
            DocTypeFieldControlOperations dtfco = new DocTypeFieldControlOperations(w.GlobalField, DocumentPropertiesHelper.GetDocTypeFieldControlId(w.GlobalFieldId));
            // Puts the control in capture context and loads the posted form values, from which
            // ValueAsString and Value are then read.
            dtfco.SetControlContextIsCapture(true);
            dtfco.SetFormData(_formData);
            // An empty value returns null, so the client stays on the dashboard.
            if (string.IsNullOrEmpty(dtfco.ValueAsString)) { return null; } // don't redirect

            // Date fields are searched by their parsed date value; every other data type uses
            // Value as is.
            object _globalFieldValueForSearch = w.GlobalField.DataTypeEnum == DocTypeFieldDataType.Date ? (object)(dtfco.ValueAsDate) : dtfco.Value;
            System.Web.SessionState.HttpSessionState session = _localView.GetSessionState();
            // The criteria travel in session under the search-results keys: the catalog ids, a
            // name-by-id map built from the same entries, and a one-entry map from field name to
            // value. HttpSessionState.Add overwrites an existing key, so each search replaces the
            // previous one's criteria.
            session.Add(Dravobex.ContentCentral.WebUI.Base.WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds, w.CatalogIdsAndNames.Select(v => v.Key.Value).ToList());
            session.Add(Dravobex.ContentCentral.WebUI.Base.WebSessionKeys.WebSession_SearchResults_SelectedCatalogNamesById, w.CatalogIdsAndNames.Select(v => new KeyValuePair<Guid?, string>(v.Key, v.Value)).ToDictionary(v => v.Key, v => v.Value));
            session.Add(Dravobex.ContentCentral.WebUI.Base.WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues, new Dictionary<string, object>() { { w.GlobalField.Name, _globalFieldValueForSearch } });
            // Returns the script that sends the browser to the power-search results page.
            return Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetRedirectScript("~/Search/PowerSearchResults.aspx", true);
        }
        #endregion
        #region Helper Properties

        private GlobalFieldSearchWidgetView_I _localView { get; set; }

        #endregion
    }
}
