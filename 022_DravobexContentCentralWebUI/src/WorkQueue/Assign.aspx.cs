/*
 * Serves as the view for the work-queue Assign action, a user control whose typed properties the
 * AssignPresenter uses both to fill the action box and to read the user's choices back. Setters
 * write into server controls: title, item name, skip message, button labels, short link and
 * expiration settings. Getters read submitted values through _formData, using each control's id.
 * Every page load creates a presenter from the query string, while Ajax calls create one on a
 * fresh, unbound instance. The user, group and address-book lists are on-demand combo boxes whose
 * ids and data sources the presenter gets from here.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;


namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
    using Dravobex.ContentCentral.WebUI.Properties;
    //  =================================
    //  == Action - Assign (View class) ==
    //  =================================
    public class Assign : UserControlViewBase, AssignView_I, ISkippableActionView, IExpirationView
    {
        #region Controls

        /// <summary>
        /// Hidden inputs whose values (title, assignment type, header text for the selected-users
        /// and selected-groups lists) are carried in the posted page.
        /// </summary>
        protected HtmlInputHidden actionbox_title;
        protected HtmlInputHidden assignmentType;
        protected HtmlInputHidden workqueue_assign_constants_SelectedUsersHeader;
        protected HtmlInputHidden workqueue_assign_constants_SelectedGroupsHeader;
        protected HtmlGenericControl div_itemName;
        protected HtmlGenericControl div_skipMessage;
        protected HtmlGenericControl div_primaryControls;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_sendToMyQueue;
        protected HtmlGenericControl div_addresses;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_displayToAddressSelection;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_addresseeTo;
        protected HtmlAnchor a_shortlink;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_shortlinkOnly;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox check_neverExpires;
        protected HtmlGenericControl timeControlsContainer;
        protected System.Web.UI.WebControls.Literal Literal1;
        protected System.Web.UI.WebControls.Literal literal_maxExpiresInLabel;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_timeMultiplier;
        /// <summary>
        /// On-demand combo boxes. Their field names must match the ids returned by
        /// GetIdForUserList, GetIdForGroupList and GetIdForAddressBookList, and the
        /// "odcb_timeInterval" id read in TimeInterval.
        /// </summary>
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_timeInterval;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_users;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_groups;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_addressbook;
        /// <summary>
        /// Footer text and button group of the action box. Buttons inside the group are found by id
        /// ("button_submit", "button_assignAll") instead of being declared as fields.
        /// </summary>
        protected HtmlGenericControl __actionbox_footertext;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

        #endregion Controls

        #region Page Event Handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A presenter is created on every load, and it fills the controls through the
            // properties below.
            _presenter = new AssignPresenter(this, Request.QueryString);
        }
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // The Ajax presenter gets a new, unbound Assign instance, so its getters depend on the
            // posted form data, not on loaded controls.
            return new AssignPresenter(new Assign(), formData, true);
        }
        public string GetIdForUserList()
        {
            return "odcb_users";
        }
        public string GetIdForGroupList()
        {
            return "odcb_groups";
        }
        public string GetIdForAddressBookList()
        {
            return "odcb_addressbook";
        }

        /// <summary>
        /// Each Set…ListDataSource method replaces the combo box's data source and binds it
        /// immediately.
        /// </summary>
        public void SetUserListDataSource(IOnDemandComboBoxDataSource dataSource)
        {
            this.odcb_users.DataSource = dataSource;
            this.odcb_users.DataBind();
        }
        public void SetGroupListDataSource(IOnDemandComboBoxDataSource dataSource)
        {
            this.odcb_groups.DataSource = dataSource;
            this.odcb_groups.DataBind();
        }
        public void SetAddressBookListDataSource(IOnDemandComboBoxDataSource dataSource)
        {
            this.odcb_addressbook.DataSource = dataSource;
            this.odcb_addressbook.DataBind();
        }

        #endregion Page Event Handlers
        protected override void OnPreRender(EventArgs e)
        {
            // Hiding is done by adding a CSS class just before rendering, not by setting Visible,
            // so the time controls stay in the markup. Any TimeControlsAreVisible change made
            // before PreRender is honoured.
            if (_timeControlsAreVisible == false)
            {
                this.timeControlsContainer.Attributes["class"] += " __action_wqAssign_HiddenControl";
            }
            base.OnPreRender(e);
        }

        #region Control Access

        // == Controls specific to the assign action ==
        public string SkipMessage
        {
            // Setting a skip message shows that message and hides the primary controls at the same
            // time.
            set
            {
                div_skipMessage.InnerHtml = value;
                div_skipMessage.Visible = true;
                div_primaryControls.Visible = false;
            }
        }
        public string SubmitButtonText
        {
            set
            {
                ButtonGroup actionbox_buttons = (ButtonGroup)this.__actionbox_buttons;

                // If the button group has no "button_submit" button, the text is left unchanged.
                Button assignButton = actionbox_buttons.GetButtonById("button_submit");
                if (assignButton != null)
                {
                    assignButton.Text = value;
                }
            }
        }
        public string ItemName
        {
            set
            {
                this.div_itemName.InnerHtml = value;
            }
        }
        public string ItemsRemainText
        {
            get
            {
                return this.__actionbox_footertext.InnerHtml;
            }
            set
            {
                this.__actionbox_footertext.InnerHtml = value;
            }
        }


        // == Inherited or at least entirely common
        public string AssignmentType
        {
            set
            {
                this.assignmentType.Value = value;
            }
        }
        public string Title
        {
            set
            {
                this.actionbox_title.Value = value;
            }
        }
        public string SubmitButtonLabelText
        {
            // Looks up the same "button_submit" button as SubmitButtonText, and calls .Text on the
            // lookup result without a null check.
            set
            {
                ((ButtonGroup)__actionbox_buttons).GetButtonById("button_submit").Text = value;
            }
        }
        public string SubmitAllButtonLabelText
        {
            set
            {
                ((ButtonGroup)__actionbox_buttons).GetButtonById("button_assignAll").Text = value;
            }
        }


        // == Actual controls ==

        // Email addresses
        public bool EmailAddressesAreVisible
        {
            set
            {
                this.div_addresses.Visible = value;
            }
        }
        public string EmailAddresses
        {
            // Reads the addressee text through ComponentHelper from _formData under the control id
            // "textbox_addresseeTo". The same pattern is used by SendToMyQueue, ShortLinkOnly,
            // NeverExpires and TimeMultiplier.
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_addresseeTo, "textbox_addresseeTo");
            }
        }

        // Send to my queue
        public bool SendToMyQueueIsVisible
        {
            set
            {
                this.checkbox_sendToMyQueue.Visible = value;
            }
        }
        public bool SendToMyQueue
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, this.checkbox_sendToMyQueue, "checkbox_sendToMyQueue");
            }
        }

        // Shorlink only
        public bool ShortLinkOnly
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, this.checkbox_shortlinkOnly, "checkbox_shortlinkOnly");
            }
        }
        public bool ShortLinkOnlyIsVisible
        {
            set
            {
                this.checkbox_shortlinkOnly.Visible = value;
            }
        }
        public string ShortLink
        {
            set
            {
                // Setting the link makes the anchor visible and uses the value both as its target
                // and, after the resource label, as its visible text.
                a_shortlink.Visible = true;
                a_shortlink.HRef = value;
                a_shortlink.InnerHtml = Resources.wq_assign_ShortLinkColon + " " + value;
            }
        }


        // Expiration
        public IOnDemandComboBoxDataSource TimeIntervalDataSource
        {
            set
            {
                this.odcb_timeInterval.DataSource = value;
                this.odcb_timeInterval.DataBind();
            }
        }
        public bool NeverExpiresIsVisible
        {
            set
            {
                this.check_neverExpires.Visible = value;
            }
        }
        public bool NeverExpires
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, this.check_neverExpires, "check_neverExpires");
            }
            set
            {
                this.check_neverExpires.Checked = value;
            }
        }

        /// <summary>
        /// Defaults to true, so the time controls are shown unless the presenter turns them off.
        /// </summary>
        private bool _timeControlsAreVisible = true;
        public bool TimeControlsAreVisible
        {
            set
            {
                this._timeControlsAreVisible = value;
            }
        }
        public string TimeMultiplier
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_timeMultiplier, "textbox_timeMultiplier");
            }
            set
            {
                this.textbox_timeMultiplier.ValueAsString = value.ToString();
            }
        }
        public WorkQueueIntervalType? TimeInterval
        {
            get
            {
                // Returns null when nothing is selected, when the selected value is empty, or when
                // the value is not a name or number Enum.TryParse accepts for
                // WorkQueueIntervalType.
                OnDemandComboBoxValue odcbValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_timeInterval");
                if (odcbValue == null || string.IsNullOrEmpty(odcbValue.Value)) { return null; }

                WorkQueueIntervalType intervalEnum;

                if (!Enum.TryParse<WorkQueueIntervalType>(odcbValue.Value, out intervalEnum))
                {
                    return null;
                }

                return intervalEnum;
            }
            set
            {
                // A null interval turns into an empty string here, because ToString on an empty
                // nullable returns "", so the selection value becomes empty.
                odcb_timeInterval.SetSelectedValue(new OnDemandComboBoxValue(value.ToString(), false));
            }
        }

        public string MaxExpiresInLabelText
        {
            set
            {
                this.literal_maxExpiresInLabel.Text = value;
            }
        }
        public bool MaxExpiresInLabelIsVisible
        {
            set
            {
                this.literal_maxExpiresInLabel.Visible = value;
            }
        }

        public bool AllowAssignAll
        {
            set
            {
                // Searches this control's whole tree for "button_assignAll", and does nothing if
                // the button is not found.
                Control c = Dravobex.ContentCentral.WebUI.Base.Utility.Utility.FindControlRecursive(this, "button_assignAll");
                if (c != null) { c.Visible = value; }
            }
        }


        #endregion Control Access
    }
}
