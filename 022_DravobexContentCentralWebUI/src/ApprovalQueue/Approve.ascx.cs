/*
 * Serves as the approval view for an ApprovePresenter. On a normal page load it hands the
 * presenter itself and the query string. An Ajax request instead gets a presenter built over a
 * fresh instance and the posted form data. The presenter drives the page through this control's
 * setters, which fill or toggle markup, and reads user input back through getters that look values
 * up in the form data. ShowSingleUserList, RejectToStageList and RejectToPosition throw
 * NotSupportedException, so a presenter working with this view must not touch them.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.NetExt;
using Brettle.Web.NeatUpload;
using O2S.Components.PDF4NET.PDFFile;
using Infragistics.WebUI.WebDataInput;
using System.Web.UI.HtmlControls;
using Button = Dravobex.ASPNET.Controls.MaterialDesign.Components.Button;
using OnDemandComboBoxControl = Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    public class Approve : UserControlViewBase, ApproveAndRejectView_I, ISkippableActionView
    {
        #region Local Controls

        protected HtmlInputHidden actionbox_title;

        protected HtmlGenericControl div_itemName;
        protected HtmlGenericControl div_skipMessage;
        protected HtmlGenericControl div_approveItemControls;
        protected HtmlGenericControl div_directionChangeMessage;

        protected TextBox textbox_PIN;
        protected OnDemandComboBoxControl odcb_singleUserList;
        protected TextBox textbox_note;
        protected HtmlGenericControl __actionbox_footertext;
        protected ButtonGroup __actionbox_buttons;

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            /* Create a new Presenter, and tell it which View to use. */
            _presenter = new ApprovePresenter(this, Request.QueryString, false);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // Unlike OnLoad, this builds the view with new, so its declared controls are not
            // created from markup and the presenter must work from formData alone.
            return new ApprovePresenter(new Approve(), formData, true);
        }

        public void ShowSingleUserList()
        {
            throw new NotSupportedException();
        }

        public string SkipMessage
        {
            set
            {
                // Once set, the approval inputs are hidden in favour of the message; nothing in
                // this control makes them visible again.
                div_skipMessage.InnerHtml = value;
                div_skipMessage.Visible = true;
                div_approveItemControls.Visible = false;
            }
        }
        
        public string SubmitButtonText
        {
            set
            {
                // The button is found by id within the group; if the group has no "button_submit",
                // the text is silently left unchanged.
                Button button = __actionbox_buttons.GetButtonById("button_submit");
                if (button != null)
                {   
                    button.Text = value;
                }
            }
        }
        
        public string ItemName
        {
            set 
            {
                div_itemName.InnerText = value;
            }
        }

        public string ItemNote
        {
            get
            {
                // Read from the posted form data by the textbox's id, so an Ajax-created view with
                // no bound textbox can still get the note.
                return ComponentHelper.GetTextBoxValue(_formData, textbox_note, "textbox_note", false);
            }
        }

        public bool ShowPINInput
        {
            set
            {
                textbox_PIN.Visible = value;
            }
        }

        public string PIN
        {
            get 
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_PIN, "textbox_PIN", false);
            }
        }
        public string DirectionChangeMessage
        {
            set
            {
                // Unlike SkipMessage, this only adds the message and leaves the approval inputs
                // visible.
                this.div_directionChangeMessage.InnerHtml = value;
                this.div_directionChangeMessage.Visible = true;
            }
        }

        public OnDemandComboBoxGroupUsersDataSource SingleUserList
        {
            set 
            {
                // DataBind runs before the list is made visible, so the combo box is populated by
                // the time it renders.
                odcb_singleUserList.DataSource = value;
                odcb_singleUserList.DataBind();
                odcb_singleUserList.Visible = true;
            }
        }

        public Guid? SingleUserId
        {
            get
            {
                // Returns null when nothing is selected or the selected value is empty. Any other
                // value must be valid GUID text, or the Guid constructor throws a FormatException.
                var ucs = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_singleUserList");
                if (ucs == null || String.IsNullOrEmpty(ucs.Value))
                {
                    return null;
                }
                return new Guid(ucs.Value);
            }
        }

        public OnDemandComboBox2dDataTableDataSource RejectToStageList
        {
            set { throw new NotSupportedException(); }
        }

        public int? RejectToPosition
        {
            get { throw new NotSupportedException(); }
        }

        public string ItemsRemainText
        {
            get
            {
                // Returns whatever footer HTML was last set, so the presenter can read and extend
                // it.
                return __actionbox_footertext.InnerHtml;
            }
            set
            {
                __actionbox_footertext.InnerHtml = value;
            }
        }

        public bool AllowApproveOrRejectAll
        {
            set
            {
                // Searches the whole control tree below this control by id. If no
                // "button_approveAll" exists, setting the property has no effect.
                Control control = Dravobex.ContentCentral.WebUI.Base.Utility.Utility.FindControlRecursive(this, "button_approveAll");
                if (control != null)
                {
                    control.Visible = value;
                }
            }
        }
    }
}
