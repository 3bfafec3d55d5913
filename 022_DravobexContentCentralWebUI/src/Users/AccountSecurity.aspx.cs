/*
 * Implements the account security page's view for AccountSecurityPresenter. On a normal load it
 * sets the container layout and title, then creates a presenter that writes the user's MFA state
 * back through the setters. For Ajax calls, Ajax_GetPresenter wraps a new page instance and the
 * posted form data, so each getter passes `_formData` and the field name to ComponentHelper.
 * Getters read hidden fields and textboxes. Setters switch inline display styles and fill the
 * status badge, QR image, manual key and recovery-code markup.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Specialized;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.WebUI.Base;
using ContentContainer = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;

namespace Dravobex.ContentCentral.WebUI.Users
{
    public partial class AccountSecurity : ContentCentral.WebUI.Base.ViewBase, AccountSecurityView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ContentContainer_ForcedContentMode = ContentContainer.ContentModeType.evenpadding;
            Toolbar_Title = "Account Security";
            ContentContainer_RefreshContentOnBrowserBackButton = true;

            // The presenter's constructor calls SetupPage at once on a non-Ajax load, which writes
            // to literal_mfaStatus, the status divs and div_setupRequired. Those controls must
            // therefore be usable by this point.
            _presenter = new AccountSecurityPresenter(this);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // The new AccountSecurity instance is not this page's control tree. Passing formData
            // with isAjax true makes the presenter skip SetupPage, and the handlers read their
            // inputs through the getters with that collection.
            return new AccountSecurityPresenter(new AccountSecurity(), formData, true);
        }

        // AccountSecurityView_I implementation

        public string EventType
        {
            get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_eventType, "hidden_eventType"); }
        }

        public string SetupSecret
        {
            get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_setupSecret, "hidden_setupSecret"); }
            // HandleGenerateSecret fills the same hidden field with client script, not with this
            // setter. HandleVerifyAndEnable reads it only when the session copy of the secret is
            // missing.
            set { hidden_setupSecret.Value = value; }
        }

        public string VerifyCode
        {
            get { return ComponentHelper.GetTextBoxValue(_formData, textbox_verifyCode, "textbox_verifyCode"); }
        }

        public string CurrentTotp
        {
            get { return ComponentHelper.GetTextBoxValue(_formData, textbox_currentTotp, "textbox_currentTotp"); }
        }

        public string DisableTotp
        {
            get { return ComponentHelper.GetTextBoxValue(_formData, textbox_disableTotp, "textbox_disableTotp"); }
        }

        public string VerifyIdentityCode
        {
            get { return ComponentHelper.GetInputHiddenValue(_formData, hidden_verifyCode, "hidden_verifyCode"); }
        }

        public bool MfaStatusEnabled
        {
            set
            {
                // The verifyAndEnable Ajax script makes these same badge, panel and shield changes
                // in the browser. A change to the markup or classes here should be matched there.
                if (value)
                {
                    literal_mfaStatus.Text = "<span class='__mfa_badge __mfa_badge_enabled'>" +
                        "<span class='__mfa_badge_dot'></span>Enabled</span>";
                    div_enableMfa.Style["display"] = "none";
                    div_mfaEnabled.Style["display"] = "";
                    div_shieldIcon.Attributes["class"] = "__mfa_shield __mfa_shield_on";
                }
                else
                {
                    literal_mfaStatus.Text = "<span class='__mfa_badge __mfa_badge_disabled'>" +
                        "<span class='__mfa_badge_dot'></span>Not enabled</span>";
                    div_enableMfa.Style["display"] = "";
                    div_mfaEnabled.Style["display"] = "none";
                    div_shieldIcon.Attributes["class"] = "__mfa_shield __mfa_shield_off";
                }
            }
        }

        public bool SetupSectionVisible
        {
            // An empty display value removes the inline override, so the element falls back to its
            // stylesheet display, while "none" hides it. RecoveryCodesVisible and
            // SetupRequiredVisible follow the same rule.
            set { div_setupSection.Style["display"] = value ? "" : "none"; }
        }

        public string QrCodeImageUrl
        {
            set { img_qrCode.ImageUrl = value; }
        }

        public string ManualEntryKey
        {
            // InnerText sets the key as text content, so any characters in it show as written.
            set { literal_manualKey.InnerText = value; }
        }

        public bool RecoveryCodesVisible
        {
            set { div_recoveryCodes.Style["display"] = value ? "" : "none"; }
        }

        public string RecoveryCodesHtml
        {
            // InnerHtml inserts the value as markup without encoding, so the value must already be
            // prepared HTML, unlike ManualEntryKey.
            set { literal_recoveryCodes.InnerHtml = value; }
        }

        public bool SetupRequiredVisible
        {
            set { div_setupRequired.Style["display"] = value ? "" : "none"; }
        }
    }
}
