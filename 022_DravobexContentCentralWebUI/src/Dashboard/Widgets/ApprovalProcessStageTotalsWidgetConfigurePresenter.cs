/*
 * Presenter for the stage-totals settings form. On a full render it loads the approval processes
 * for the current user and preselects the process stored in an existing dashboard item. On the
 * Ajax save it requires a selection. It then either creates and saves a new stage-totals widget
 * for the user or updates and saves the process id on the existing one. Finally it returns a
 * script that hides the action box and reloads the page.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class ApprovalProcessStageTotalsWidgetConfigurePresenter : WidgetPresenter
    {
        /// <summary>
        /// Typed copy of the view, kept next to the base view so the presenter can reach the
        /// form-specific members such as ApprovalProcessList and ApprovalProcessId.
        /// </summary>
        private ApprovalProcessStageTotalsWidgetConfigureView_I _localView { get; set; }

        public ApprovalProcessStageTotalsWidgetConfigurePresenter(ApprovalProcessStageTotalsWidgetConfigureView_I view, System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
            {
                // Only a full render fills and preselects the combo box; the Ajax save only reads
                // the posted value.
                if (isAjax == false)
                {
                    _localView.ApprovalProcessList = new OnDemandComboBoxAdminApprovalProcessDataSource(_currentUser, true);
                    SetExistingItemValues();
                }
            }
        }

        public void SetExistingItemValues()
        {
            // A widget that is being added has no dashboard item yet, so there is no saved process
            // to preselect.
            if (_UserDashboardItem == null)
                return;

            UserDashboardItem.ApprovalProcessStageTotalsWidget widget = _UserDashboardItem.Widget as UserDashboardItem.ApprovalProcessStageTotalsWidget;
            // The stored id goes to the view setter, which ignores a null id.
            _localView.ApprovalProcessId = widget.ApprovalProcessId;
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Throws before anything is created or saved when no process is selected, using the
            // resource message as the exception text.
            if (_localView.ApprovalProcessId.HasValue == false)
            {
                throw new System.Exception(Resources.exception_ApprovalProcessIsRequired);
            }

            if (_localView.UserDashboardItem == null)
            {
                // No existing item means this is an add: a new stage-totals widget is created and
                // saved for the current user with the chosen process.
                UserDashboardItem.CreateAndSaveNewApprovalProcessStageTotalsWidget(_currentUser.Id.Value, _localView.ApprovalProcessId.Value);
            }
            else
            {
                (_localView.UserDashboardItem.Widget as UserDashboardItem.ApprovalProcessStageTotalsWidget).ApprovalProcessId = _localView.ApprovalProcessId.Value;
                // Editing an existing item changes only its process id and then persists the whole
                // item.
                _localView.UserDashboardItem.Save();
            }

            // Hides the action box first and then appends the page-reload call; the result is
            // returned wrapped in a script element for the client to run.
            string script = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxString() + (Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageFunctionString() ?? string.Empty);
            return Dravobex.ASPNET.Controls.MaterialDesign.Utility.HtmlHelper.GetScriptElementAsString(script, null);
        }
    }
}
