/*
 * Action-box view for uploading a new revision of an item, driven by an UploadRevisionPresenter.
 * On a normal load the presenter is built from the query string; for Ajax requests it gets a fresh
 * UploadRevision instance with the posted form data and the Ajax flag set. The presenter works on
 * the view only through setters that fill divs or show, hide and rewire buttons. These buttons are
 * looked up by id in __actionbox_buttons, and a missing button is skipped rather than raising an
 * error.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI.Action
{
    /// <summary>
    /// For Upload Revision.
    /// </summary>
    public class UploadRevision : UserControlViewBase, UploadRevisionView_I, CheckOutInView_I, ISkippableActionView
    {
        protected HtmlInputHidden action_uploadrevision_constants_ErrorMessageTitle;
        protected HtmlInputHidden action_uploadrevision_constants_CloseButtonText;
        protected HtmlInputHidden action_uploadrevision_constants_fileTooLargeErrorMessage;
        protected HtmlInputHidden actionbox_title;
        protected HtmlGenericControl div_itemName;
        protected HtmlGenericControl div_skipMessage;
        protected HtmlGenericControl div_uploadRevision;
        protected Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.Upload upload_FileToUploadRevision;
        protected HtmlGenericControl __actionbox_footertext;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_close;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_submit;

        #region IUploadRevisionView Members

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _presenter = new UploadRevisionPresenter(this, Request.QueryString);
        }

        /// <summary>
        /// The presenter receives a new control instance, not this one, together with the posted
        /// form data and isAjax set to true.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            return new UploadRevisionPresenter(new UploadRevision(), formData, true);
        }

        /// <summary>
        /// The value is written as HTML and made visible. Setting ViewType to UploadRevision later
        /// hides this div again, so the order of the setters matters.
        /// </summary>
        public string SkipMessage
        {
            set
            {
                div_skipMessage.InnerHtml = value;
                div_skipMessage.Visible = true;
            }
        }

        /// <summary>
        /// If there is no button_submit in the group, the text is silently dropped.
        /// </summary>
        public string SubmitButtonText
        {
            set
            {
                Button button = ((ButtonGroup)__actionbox_buttons).GetButtonById("button_submit");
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
                this.div_itemName.InnerHtml = value;
            }
        }

        /// <summary>
        /// Footer text of the action box, read and written as HTML.
        /// </summary>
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

        public bool UndoButtonIsVisible
        {
            set
            {
                var undoButton = ((ButtonGroup) __actionbox_buttons).GetButtonById("button_undo");

                if (undoButton != null)
                {
                    undoButton.Visible = value;
                }
            }
        }

        /// <summary>
        /// A missing submit button leaves the setter a no-op.
        /// </summary>
        public bool SubmitButtonIsVisible
        {
            set
            {
                var submitButton = ((ButtonGroup) __actionbox_buttons).GetButtonById("button_submit");

                if (submitButton == null)
                {
                    return;
                }

                submitButton.Visible = value;
            }
        }

        /// <summary>
        /// Only UploadRevision is handled; any other value throws NotSupportedException.
        /// </summary>
        public UploadRevisionViewType ViewType
        {
            set
            {
                switch (value)
                {
                    case UploadRevisionViewType.UploadRevision:
                        // The submit button is hidden by an inline style instead of Visible, so it
                        // is still rendered and its click handler can call the client upload start
                        // function. If the button is missing, the method returns before the skip
                        // and upload divs are toggled.
                        var submitButton = ((ButtonGroup)__actionbox_buttons).GetButtonById("button_submit");

                        if (submitButton == null)
                        {
                            return;
                        }

                        submitButton.Style = "display:none;";
                        submitButton.ClientEvents_OnClick = "action_uploadrevision_submitContentForUploadRevisionStart();";
                        div_skipMessage.Visible = false;
                        div_uploadRevision.Visible = true;
                        break;

                    default:

                        throw new NotSupportedException();
                }
            }
        }

        #endregion


    }
}
