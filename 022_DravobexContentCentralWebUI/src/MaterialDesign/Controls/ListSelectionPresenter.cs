/*
 * Drives the list-selection view. On a normal request the constructor copies titles, labels,
 * selected values and a handler name from the form data into the view, then chooses a data source.
 * The source is a callback registered earlier under a Guid and named in the form data, or an empty
 * name/value table when none matches. In Ajax mode setup is skipped, and the content returned is
 * the script that hides the action box.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    public class ListSelectionPresenter : LocalUserControlMaterialDesignPresenter
    {
        private ListSelectionView_I _localView { get; set; }
        /// <summary>
        /// Static, so registrations are shared by every presenter for the life of the process; this
        /// class never removes entries.
        /// </summary>
        private static Dictionary<Guid, Func<IOnDemandComboBoxDataSource>> _dataSourceCallbacks = new Dictionary<Guid, Func<IOnDemandComboBoxDataSource>>();

        public ListSelectionPresenter(ListSelectionView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            // Ajax presenters skip setup, so their view is never touched.
            if (!isAjax)
            {
                Initialize();
            }
        }

        public static void RegisterDataSourceCallback(Guid id, Func<IOnDemandComboBoxDataSource> dataSourceCallback)
        {
            // Registering an id that is already present replaces its callback.
            _dataSourceCallbacks[id] = dataSourceCallback;
        }

        private void Initialize()
        {
            string recipientHandlerMethodName = _formData["listSelectionRecipientHandlerMethodName"];

            if (String.IsNullOrEmpty(recipientHandlerMethodName))
            {
                // Setup stops here before any view property is set.
                throw new ArgumentException("Argument must be specified.", "listSelectionRecipientHandler");
            }

            _localView.OnDemandComboBoxDataSourceId = _formData["listSelectionOnDemandComboBoxDataSourceId"];
            _localView.OnDemandComboBoxDataUserControl_AppRelativeVirtualPath = _formData["listSelectionOnDemandComboBoxDataUserControl_AppRelativeVirtualPath"];
            _localView.Title = _formData["listSelectionTitle"];
            _localView.Label = _formData["listSelectionLabel"];
            _localView.SelectedItemValues = _formData["listSelectionSelectedItemValues"];
            _localView.SelectionRecipientHandlerMethodName = recipientHandlerMethodName;

            Guid id;
            bool dataSourceCallbackUsed = false;

            // A missing or unparsable id, or one never registered, falls through to the empty
            // table below.
            if (Guid.TryParse(_formData["listSelectionDataSourceCallbackId"], out id) && _dataSourceCallbacks.ContainsKey(id))
            {
                dataSourceCallbackUsed = true;
                _localView.DataSource = _dataSourceCallbacks[id]();
            }

            if (!dataSourceCallbackUsed)
            {
                _localView.DataSource = new OnDemandComboBox2dDataTableDataSource(OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable());
            }
        }

        private string HandleSelectButtonClickAndReturnScript()
        {
            return Core.Ajax_GetHideActionBoxScript();
        }

        /// <summary>
        /// The target type is ignored; every call returns the hide-action-box script.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return HandleSelectButtonClickAndReturnScript();
        }
    }
}
