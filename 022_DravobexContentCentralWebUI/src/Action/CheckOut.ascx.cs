/*
 * Code-behind for the check-out action box. On a normal page load it builds a CheckOutPresenter
 * from the query string. For Ajax calls it returns a presenter bound to a new instance of this
 * control and the posted form data. The presenter works with the view only through the
 * CheckOutView_I members here, which show or hide the skip message, the two content panels and the
 * submit and undo buttons, and read the two check-in request checkboxes.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class CheckOut : UserControlViewBase, CheckOutView_I
    {
        #region Events

        protected override void OnLoad(EventArgs e)
        {
            // The presenter is rebuilt on every load with isAjax false, so its constructor runs
            // the page-only setup: the skip message, the submit button caption and the
            // EnsureDenyCheckOut call.
            base.OnLoad(e);

            // Initialize the presenter.
            _presenter = new CheckOutPresenter(this, Request.QueryString);
        }

        #endregion Events

        #region Ajax Event Handlers

        /// <summary>
        /// Returns the appropriate presenter instance based on the Query String.
        /// </summary>
        /// <returns></returns>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // The presenter works against a new, unrendered CheckOut rather than this instance,
            // and gets the request values through formData.
            return new CheckOutPresenter(new CheckOut(), formData, true);  // We set isAjax to true to let the presenter know to not overwrite a few things that it normally would.
        }

        #endregion Ajax Event Handlers

        #region CheckOutView_I Members
        public string SkipMessage
        {
            set
            {
                // Setting a message also makes the panel visible. A later ViewType assignment of
                // either known type hides it again, so the order of these two setters decides what
                // the user sees.
                div_skipMessage.InnerHtml = value;
                div_skipMessage.Visible = true;
            }
        }

        public string SubmitButtonText
        {
            set
            {
                // The button is looked up by id on each set. If the button group has no
                // button_submit, the caption is not applied and no error is raised.
                Dravobex.ASPNET.Controls.MaterialDesign.Components.Button button = __actionbox_buttons.GetButtonById("button_submit");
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
                div_itemName.InnerHtml = value;
            }
        }

        /// <summary>
        /// Gets the message to be shown at the bottom of the action area.
        /// </summary>
        public string ItemsRemainText
        {
            get
            {
                return __actionbox_footertext.InnerHtml;
            }
            set
            {
                __actionbox_footertext.InnerHtml = value;
            }
        }

        public bool ShowSendCheckInRequestToAdmin
        {
            set
            {
                check_sendCheckInRequestToAdmin.Visible = value;
            }
        }
        public bool SendCheckInRequestToAdmin
        {
            get
            {
                // ComponentHelper resolves the value from _formData together with the control and
                // its field name. Ajax_GetContent reads this property on the Ajax view instance.
                return ComponentHelper.GetCheckBoxValue(_formData, check_sendCheckInRequestToAdmin, "check_sendCheckInRequestToAdmin");
            }
        }
        public bool SendCheckInRequestToUser
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, check_sendCheckInRequestToUser, "check_sendCheckInRequestToUser");
            }
        }
        public bool UndoButtonIsVisible
        {
            set
            {
                // As with the submit button, a missing button_undo means the call has no effect.
                Dravobex.ASPNET.Controls.MaterialDesign.Components.Button button = __actionbox_buttons.GetButtonById("button_undo");
                if (button != null)
                {
                    button.Visible = value;
                }
            }
        }
        public bool SubmitButtonIsVisible
        {
            set
            {
                Dravobex.ASPNET.Controls.MaterialDesign.Components.Button button = __actionbox_buttons.GetButtonById("button_submit");
                if (button != null)
                {
                    button.Visible = value;
                }
            }
        }
        public CheckOutViewType ViewType
        {
            set
            {
                // Exactly one of the check-out and already-checked-out panels is shown, and the
                // skip message is hidden. Any other enum value throws NotImplementedException
                // before any panel changes.
                switch (value)
                {
                    case CheckOutViewType.CheckOut:
                        div_skipMessage.Visible = false;
                        div_checkOut.Visible = true;
                        div_alreadyCheckedOutByAnotherUser.Visible = false;
                        break;

                    case CheckOutViewType.AlreadyCheckedOutByAnotherUser:
                        div_skipMessage.Visible = false;
                        div_checkOut.Visible = false;
                        div_alreadyCheckedOutByAnotherUser.Visible = true;
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
        }
        #endregion

    }
}
