/*
 * Code-behind for the reject action box: it implements ApproveAndRejectView_I by writing
 * presenter-supplied text, lists and visibility into its HTML and Material Design controls, and by
 * reading the user's choices back out of the posted form data. On a normal page load, OnLoad
 * builds a RejectPresenter from the query string. On an Ajax call, Ajax_GetPresenter builds one
 * around a fresh Reject instance with the posted form and the ajax flag set. The getters look
 * values up in _formData by control id, not from control state, so they work on that fresh
 * instance too.
 */
using System;
using System.Web.UI.HtmlControls;

using Dravobex.ASPNET.Controls;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;

using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using EntitySpaces.Core;
using System.Collections.Specialized;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt.Security.Cryptography;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using OnDemandComboBox = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    public class Reject : Dravobex.ContentCentral.WebUI.Base.UserControlViewBase, ApproveAndRejectView_I
    {
        #region Controls

        // header
        protected HtmlInputHidden actionbox_title;

        // message
        protected HtmlGenericControl div_itemName;

        // skip
        protected HtmlGenericControl div_skipMessage;

        // content
        protected HtmlGenericControl div_rejectItemControls;

        /// <summary>
        /// Shown or hidden through ShowPINInput; whatever the user typed comes back through PIN.
        /// </summary>
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_PIN;

        protected HtmlGenericControl div_directionChangeMessage;
        /// <summary>
        /// Made visible only when RejectToStageList binds a data source to it.
        /// </summary>
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_rejectToPosition;
        /// <summary>
        /// Shown by ShowSingleUserList through an inline style; its Visible flag is never changed
        /// here.
        /// </summary>
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_singleUserList;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_note;

        // footer buttons
        protected HtmlGenericControl __actionbox_footertext;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
        #endregion

        #region Page LifeCycle Events

        protected override void OnLoad(EventArgs e)
        {
            // The base load runs first, and only then is the presenter created, so the presenter
            // starts on a view whose base initialisation is complete.
            base.OnLoad(e);

            // create presenter
            base._presenter = new RejectPresenter(this, this.Request.QueryString);
        }

        #endregion

        #region View Members

        public override ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(
            NameValueCollection formData)
        {
            // Ajax requests bypass OnLoad, so the presenter is built here with a new view, the
            // posted form values, and isAjax set to true.
            return new RejectPresenter(new Reject(), formData, true);
        }

        /// <summary>
        /// Sets the inline style to display:block and leaves Visible alone.
        /// </summary>
        public void ShowSingleUserList() { odcb_singleUserList.Style = "display:block;"; }

        public string SkipMessage
        {
            set
            {
                // Setting a skip message swaps the panels: the message is shown and the reject
                // controls are hidden. Nothing here reverses that swap.
                div_skipMessage.InnerHtml = value;
                div_skipMessage.Visible = true;
                div_rejectItemControls.Visible = false;
            }
        }

        public string SubmitButtonText
        {
            set
            {
                // The button is found by id; if it is absent, the text is silently left unchanged.
                var button = __actionbox_buttons.GetButtonById("button_submit");

                if (button != null)
                {
                    button.Text = value;
                }
            }
        }
        public string ItemName { set { div_itemName.InnerHtml = value; } }

        /// <summary>
        /// Read from the posted form under the key "textbox_note".
        /// </summary>
        public string ItemNote { get { return ComponentHelper.GetTextBoxValue(_formData, textbox_note, "textbox_note", false); } }

        public bool ShowPINInput { set { textbox_PIN.Visible = value; } }

        public string PIN { get { return ComponentHelper.GetTextBoxValue(_formData, textbox_PIN, "textbox_PIN", false); } }

        public string DirectionChangeMessage
        {
            set
            {
                div_directionChangeMessage.InnerHtml = value;
                div_directionChangeMessage.Visible = true;
            }
        }

        public OnDemandComboBoxGroupUsersDataSource SingleUserList
        {
            set
            {
                odcb_singleUserList.DataSource = value;
                odcb_singleUserList.DataBind();
            }
        }

        /// <summary>
        /// Returns null when the combo has no selection or an empty value. Otherwise the value is
        /// parsed as a Guid, and new Guid throws a FormatException for text that is not a Guid.
        /// </summary>
        public Guid? SingleUserId
        {
            get
            {
                var odcbValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_singleUserList");
                if (odcbValue == null || string.IsNullOrEmpty(odcbValue.Value))
                {
                    return null;
                }

                return new Guid(odcbValue.Value);
            }
        }
        public OnDemandComboBox2dDataTableDataSource RejectToStageList
        {
            set
            {
                odcb_rejectToPosition.DataSource = value;
                odcb_rejectToPosition.DataBind();

                odcb_rejectToPosition.Visible = true;
            }
        }
        /// <summary>
        /// Returns null when nothing is selected. Otherwise int.Parse is used, so "3" gives 3,
        /// non-numeric text throws a FormatException, and values outside the Int32 range throw an
        /// OverflowException.
        /// </summary>
        public int? RejectToPosition
        {
            get
            {
                var odcbValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_rejectToPosition");
                if (odcbValue == null || string.IsNullOrEmpty(odcbValue.Value))
                {
                    return null;
                }

                return int.Parse(odcbValue.Value);
            }
        }

        /// <summary>
        /// Backed directly by the footer element's markup, so a read returns whatever was last
        /// written.
        /// </summary>
        public string ItemsRemainText { get { return this.__actionbox_footertext.InnerHtml; } set { this.__actionbox_footertext.InnerHtml = value; } }

        public bool AllowApproveOrRejectAll
        { 
            set 
            {
                // The search is recursive because the reject-all button may sit inside nested
                // controls; if no control has that id, the setter does nothing.
                var control = Dravobex.ContentCentral.WebUI.Base.Utility.Utility.FindControlRecursive(
                    this, "button_rejectAll"); 
            
                if (control != null)
                {
                    control.Visible = value;
                }
            } 
        }

        #endregion
    }
}
