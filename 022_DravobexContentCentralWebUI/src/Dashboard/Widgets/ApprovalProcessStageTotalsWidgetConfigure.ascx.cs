/*
 * Code-behind for the settings form of the approval-process stage-totals widget. It gives its
 * presenter a combo box of approval processes through the view interface. On a normal page load it
 * creates the presenter from the query string, and that presenter fills the list and preselects
 * any saved process. On an Ajax save it builds a fresh control instance and hands the posted form
 * data to a presenter in Ajax mode.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public class ApprovalProcessStageTotalsWidgetConfigure : Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base.Widget, ApprovalProcessStageTotalsWidgetConfigureView_I
    {
        protected System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;

        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_approvalProcess;

        protected System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;

        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

        /// <summary>
        /// Write-only property: assigning a data source binds it to the combo box at once, so the
        /// presenter sets it a single time during a full render.
        /// </summary>
        public Dravobex.ASPNET.Controls.MaterialDesign.DataAccess.OnDemandComboBoxAdminApprovalProcessDataSource ApprovalProcessList
        {
            set
            {
                this.odcb_approvalProcess.DataSource = value;
                this.odcb_approvalProcess.DataBind();
            }
        }

        /// <summary>
        /// Reads the selection from the posted form data under the combo box's id, not from the
        /// control tree, so it also works in an Ajax request. A posted value with empty display
        /// text counts as no selection and returns null. Otherwise, including when no value was
        /// posted at all, the Guid lookup decides the result.
        /// </summary>
        public Nullable<System.Guid> ApprovalProcessId
        {
            get
            {
                OnDemandComboBoxValue v = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(this._formData, "odcb_approvalProcess");
                if ((v != null) && string.IsNullOrEmpty(v.DisplayText))
                {
                    return null;
                }
                return (Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueAsGuidByFormDataAndId(this._formData, "odcb_approvalProcess", null));
            }
            set
            {
                // A null value leaves the current selection untouched; a Guid is passed to the
                // combo box as its string form.
                if (value.HasValue)
                {
                    this.odcb_approvalProcess.SetSelectedValue(new OnDemandComboBoxValue(value.Value.ToString(), false));
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Full-render presenter: its constructor binds the process list and then preselects
            // the saved process, so it must be built after the base load.
            this._presenter = new ApprovalProcessStageTotalsWidgetConfigurePresenter(this, this.Request.QueryString, false);
        }

        public override Dravobex.ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // An Ajax save gets a new, unattached control instance as its view; with isAjax true,
            // the presenter skips list binding and works only from formData.
            return new ApprovalProcessStageTotalsWidgetConfigurePresenter(new ApprovalProcessStageTotalsWidgetConfigure(), formData, true);
        }
    }
}
