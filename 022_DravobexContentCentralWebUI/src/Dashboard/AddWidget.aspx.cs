/*
 * Lets a user pick a dashboard widget type and then either opens that type's configuration dialog
 * or creates the widget at once. On load the control builds its presenter from the query string
 * and binds the combo to the WidgetType enum values. Ajax calls get a presenter over a fresh
 * AddWidget, whose WidgetType reads the posted combo value from form data. Ajax_GetContent turns
 * that value into client script: either loading a configure user control, or saving a new widget
 * for the current user, hiding the action box and reloading the page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.Dashboard
{
    public partial class AddWidget : Base.UserControlViewBase, AddWidgetView_I
    {
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // The non-Ajax presenter is given the query string as its form data.
            _presenter = new AddWidgetPresenter(this, Request.QueryString);
            // The combo lists the WidgetType enum values, so the value posted back can be parsed
            // with Enum.TryParse in WidgetType.
            odcb_WidgetTypes.DataSource = new ASPNET.Controls.MaterialDesign.DataAccess.OnDemandComboBoxEnumDataSource<UserDashboardItem.WidgetType>();
            odcb_WidgetTypes.DataBind();
        }

        public override ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(System.Collections.Specialized.NameValueCollection formData)
        {
            // The new AddWidget has no rendered controls; WidgetType reads only _formData, not the
            // combo control itself.
            return new AddWidgetPresenter(new AddWidget(), formData, true);
        }

        /// Public View Properties

        public UserDashboardItem.WidgetType? WidgetType
        {
            get
            {
                // nameof yields the field name odcb_WidgetTypes, which is used as the control id
                // to find the selected value in the posted data.
                var widgetValue = ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, nameof(odcb_WidgetTypes));
                UserDashboardItem.WidgetType widgetType;
                // Returns null when nothing is selected or the text does not parse; Enum.TryParse
                // also accepts numeric text, so a number outside the enum comes through as that
                // raw value and ends in the presenter's default branch.
                if (widgetValue != null && Enum.TryParse(widgetValue.Value, out widgetType))
                    return widgetType;
                return null;
            }
        }
    }

    public class AddWidgetPresenter : Dravobex.ContentCentral.WebUI.MaterialDesign.Base.LocalUserControlMaterialDesignPresenter
    {
        // ********************************************************************
        // Private Variables
        AddWidgetView_I _localView;

        //***********************************************************************
        /// Public Methods
        public AddWidgetPresenter(AddWidgetView_I view, System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax) { _localView = view; }

        // ********************************************************************
        // Ajax Handling

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            var widgetType = _localView.WidgetType;
            // A missing selection is reported as an exception carrying the choose-a-type message.
            if (!widgetType.HasValue)
            {
                throw new Exception(Properties.Resources.dashboard_PleaseChooseWidgetType);
            }
            else
            {
                switch (widgetType.Value)
                {
                    // These four types need settings, so the action box loads their configure
                    // control and nothing is saved yet.
                    case UserDashboardItem.WidgetType.ApprovalProcessStageTotals:
                        return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetLoadActionBoxUserControlScript("~/Dashboard/Widgets/ApprovalProcessStageTotalsWidgetConfigure.ascx", "");
                    case UserDashboardItem.WidgetType.Search:
                        return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetLoadActionBoxUserControlScript("~/Dashboard/Widgets/SearchWidgetConfigure.ascx", "");
                    case UserDashboardItem.WidgetType.GlobalFieldSearch:
                        return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetLoadActionBoxUserControlScript("~/Dashboard/Widgets/GlobalFieldSearchWidgetConfigure.ascx", "");
                    case UserDashboardItem.WidgetType.Folder:
                        return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetLoadActionBoxUserControlScript("~/Dashboard/Widgets/FolderWidgetConfigure.ascx", "");
                    case UserDashboardItem.WidgetType.ApprovalQueue:
                        // Types without settings are created and saved for the current user
                        // immediately, then the returned script hides the action box and reloads
                        // the page.
                        UserDashboardItem.CreateAndSaveNewApprovalQueueWidget(_currentUser.Id.Value);
                        return HtmlHelper.GetScriptElementAsString(ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxString() + ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageFunctionString());
                    case UserDashboardItem.WidgetType.RecentFavorites:
                        UserDashboardItem.CreateAndSaveNewRecentFavoritesWidget(_currentUser.Id.Value);
                        return HtmlHelper.GetScriptElementAsString(ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxString() + ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageFunctionString());
                    case UserDashboardItem.WidgetType.CodingQueue:
                        UserDashboardItem.CreateAndSaveNewCodingQueueWidget(_currentUser.Id.Value);
                        return HtmlHelper.GetScriptElementAsString(ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxString() + ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageFunctionString());
                    case UserDashboardItem.WidgetType.WorkQueue:
                        UserDashboardItem.CreateAndSaveNewWorkQueueWidget(_currentUser.Id.Value);
                        return HtmlHelper.GetScriptElementAsString(ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxString() + ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageFunctionString());
                    case UserDashboardItem.WidgetType.CheckedOut:
                        UserDashboardItem.CreateAndSaveNewCheckedOutWidget(_currentUser.Id.Value);
                        return HtmlHelper.GetScriptElementAsString(ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxString() + ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageFunctionString());

                    case UserDashboardItem.WidgetType.SignatureQueue:
                        UserDashboardItem.CreateAndSaveNewSignatureQueueWidget(_currentUser.Id.Value);
                        return HtmlHelper.GetScriptElementAsString(ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxString() + ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageFunctionString());

                    // Any other value, including undefined numbers, closes the action box without
                    // creating a widget.
                    default:
                        return ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxScript();
                }
            }
        }
    }
}
