/*
 * Serves as the view for a list-selection action box backed by an on-demand combo box. On load it
 * builds a ListSelectionPresenter from the query string, and that presenter pushes its settings
 * into the write-only properties below, which copy each value into a control from the markup. For
 * Ajax calls a separate presenter is built without that setup.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.WebUI.Base;
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    public class ListSelection : UserControlViewBase, ListSelectionView_I
    {
        protected HtmlInputHidden actionbox_title;
        protected HtmlInputHidden hidden_listSelectionRecipientHandlerMethodName;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_listSelection;
        protected HtmlGenericControl __actionbox_footertext;
        protected ButtonGroup __actionbox_buttons;
        protected Button button_sendListSelection;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The presenter's constructor calls the setters below at once, so the markup controls
            // must already exist by OnLoad.
            _presenter = new ListSelectionPresenter(this, this.Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // The new instance has no markup controls attached; Ajax mode skips Initialize, so
            // this presenter never calls the setters on it.
            return new ListSelectionPresenter(new ListSelection(), formData, true);
        }

        public string OnDemandComboBoxDataSourceId
        {
            // Sets the combo box's control ID, not a data value.
            set { odcb_listSelection.ID = value; }
        }

        public IOnDemandComboBoxDataSource DataSource
        {
            set
            {
                odcb_listSelection.DataSource = value;
                // Binds as soon as the source is set, so setting it again rebinds.
                odcb_listSelection.DataBind();
            }
        }

        public string OnDemandComboBoxDataUserControl_AppRelativeVirtualPath
        {
            set { odcb_listSelection.UserControl_AppRelativeVirtualPath = value; }
        }

        public string Title
        {
            set { actionbox_title.Value = value; }
        }

        public string Label
        {
            set { odcb_listSelection.LabelText = value; }
        }

        public string SelectedItemValues
        {
            set { odcb_listSelection.SetSelectedValue(new OnDemandComboBoxValue(value)); }
        }

        public string SelectionRecipientHandlerMethodName
        {
            set { hidden_listSelectionRecipientHandlerMethodName.Value = value; }
        }
    }
}
