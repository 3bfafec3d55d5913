/*
 * Code-behind for the remove confirmation box, implementing RemoveView_I. OnLoad builds a
 * RemovePresenter from the query string, and Ajax_GetPresenter builds one around a fresh Remove
 * with the posted form. On first render, RemovePresenter fills the total text, switches the button
 * and message when more than one item is selected, and turns on the PIN box when settings require
 * it. During removal it reads PIN and compares its SHA1 hash with the user's stored pin.
 */
using System;
using System.Web.UI.HtmlControls;

using Dravobex.ASPNET.Controls;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;

using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using System.Collections.Specialized;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt.Security.Cryptography;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects.Web;
using System.Web.SessionState;
using System.Web;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    public class Remove : Dravobex.ContentCentral.WebUI.Base.UserControlViewBase, RemoveView_I
    {
        #region Controls

        // header
        protected HtmlInputHidden actionbox_title;

        // confirmation
        protected HtmlGenericControl div_confirmation;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox textbox_PIN;
        protected HtmlGenericControl span_confirmationMessage;

        // footer buttons
        protected HtmlGenericControl __actionbox_footertext;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;
        #endregion

        #region Page LifeCycle Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // create presenter
            base._presenter = new RemovePresenter(this, this.Request.QueryString);
        }

        #endregion

        #region View Members

        public override ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(
            NameValueCollection formData)
        {
            // Used for Ajax posts: a new view plus the posted form data, with isAjax true, so the
            // presenter skips its first-render setup.
            return new RemovePresenter(new Remove(), formData, true);
        }

        public bool ShowPINInput { set { textbox_PIN.Visible = value; } }

        /// <summary>
        /// Read from the posted form under "textbox_PIN"; RemovePresenter rejects the request when
        /// this is empty and a PIN is required.
        /// </summary>
        public string PIN { get { return ComponentHelper.GetTextBoxValue(_formData, textbox_PIN, "textbox_PIN", false); } }

        public string SubmitButtonText
        {
            set
            {
                // If no button has this id, nothing changes.
                var button = __actionbox_buttons.GetButtonById("button_submit");

                if (button != null)
                {
                    button.Text = value;
                }
            }
        }

        /// <summary>
        /// Written as markup through InnerHtml, replacing the default confirmation text.
        /// </summary>
        public string ConfirmationMessage { set { span_confirmationMessage.InnerHtml = value; } }

        /// <summary>
        /// Reading returns the footer's current markup.
        /// </summary>
        public string ItemsTotalText { get { return this.__actionbox_footertext.InnerHtml; } set { this.__actionbox_footertext.InnerHtml = value; } }
        #endregion
    }
}
