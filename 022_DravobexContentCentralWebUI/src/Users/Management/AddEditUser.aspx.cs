/*
 * Code-behind for the profile edit page, which a presenter drives through the view interface
 * properties below. On a normal load it sets the page layout and toolbar title, then creates the
 * presenter with the query string as its input. For Ajax calls it builds a separate page object
 * with a substitution control bound to the posted form, and hands that to a presenter created in
 * Ajax mode. Text getters read values through ComponentHelper.GetTextBoxValue using _formData, the
 * control and its id. Setters write straight into the designer controls or toggle container
 * visibility.
 */
using System;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.WebUI.Properties;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    public partial class AddEditUser
        : ViewBase, AddEditUserView_I, IAllowGuestUserAccess
    {
        // M: OnLoad
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // These layout settings (even padding, profile title, and reloading content when the
            // browser back button returns to the page) are applied before the presenter exists, so
            // the presenter's writes to the view come after them.
            ContentContainer_ForcedContentMode = ContentModeType.evenpadding;

            Toolbar_Title = Properties.Resources.md_ToolBar_Title_Profile;
            ContentContainer_RefreshContentOnBrowserBackButton = true;

            SetOnDemandComboBoxesDataSource();

            // The presenter is created last and receives the query string as its form data. It
            // fills and reads the view through this instance, using the non-Ajax path.
            _presenter = new AddEditUserPresenter(this, Request.QueryString);
        }

        // M: Ajax_GetPresenter
        public override ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(System.Collections.Specialized.NameValueCollection formData)
        {
            // Ajax requests do not reuse the current page object. They build a new one whose only
            // settings are event validation and the substitution view.
            AddEditUser page = new AddEditUser();

            //NOTE: Disable event validation for Ajax only.
            page.EnableEventValidation = false;

            // The UserSubstitution setter casts to the concrete UserSubstitution type, so the
            // value assigned here must be that control type.
            page.UserSubstitution = new UserSubstitution(formData, true);

            // Passing isAjax as true selects the presenter's Ajax mode. Its input is the posted
            // form data, not the query string.
            return new AddEditUserPresenter(page, formData, true);
        }

        // M: SetOnDemandComboBoxesDataSource
        private void SetOnDemandComboBoxesDataSource()
        {
        }

        // M: GetElementVisibilityScriptAsString
        private string GetElementVisibilityScriptAsString(bool visible, string id)
        {
            // Builds a one-call client script; for example, visible true with id "div_a" gives
            // "ccweb_showControl('div_a');". The id is placed between the single quotes unchanged.
            return (visible ? "ccweb_showControl" : "ccweb_hideControl") +"('"+id+"');";
        }

#region AddEditUserView_I

        // P: UserName
        public string UserName { set { textbox_userName.ValueAsString = value; } }

        // P: FirstName
        public string FirstName { get { return Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(_formData, textbox_firstName, "textbox_firstName"); } set { textbox_firstName.ValueAsString = value; } }

        // P: LastName
        public string LastName { get { return Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(_formData, textbox_lastName, "textbox_lastName"); } set { textbox_lastName.ValueAsString = value; } }

        // P: Email
        public string Email { get { return Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(_formData, textbox_email, "textbox_email"); } set { textbox_email.ValueAsString = value; } }


        // P: FirstNameIsDisabled
        public bool FirstNameIsDisabled { set { textbox_firstName.IsDisabled = value; } }

        // P: LastNameIsDisabled
        public bool LastNameIsDisabled { set { textbox_lastName.IsDisabled = value; } }

        // P: EmailIsDisabled
        public bool EmailIsDisabled { set { textbox_email.IsDisabled = value; } }


        // P: PasswordSectionIsVisible
        public bool PasswordSectionIsVisible { set { div_passwordContainer.Visible = value; } }

        // P: Password
        public string Password { get { return Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(_formData, textbox_password, "textbox_password"); } }

        // P: PasswordConfirm
        public string PasswordConfirm { get { return Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(_formData, textbox_passwordConfirm, "textbox_passwordConfirm"); } }

        // P: VerifyPasswordSectionIsAlwaysVisible
        public bool VerifyPasswordSectionIsAlwaysVisible
        {
            // Sets a hidden input so its value reaches the browser. This property cannot be read
            // back.
            set
            {
                // The hidden input is located by id with a recursive search that starts at Page,
                // rather than through the designer field.
                System.Web.UI.Control hidden = Utility.FindControlRecursive(this.Page, "hidden_alwaysShowConfirmPasswordSection");

                // If no control with that id is found, the value is dropped. A found control must
                // be an HtmlInputHidden. bool.ToString gives "True" or "False", which is
                // lowercased here to "true" or "false".
                if (hidden != null)
                    ((hidden as System.Web.UI.HtmlControls.HtmlInputHidden)).Value = value.ToString().ToLowerInvariant();
            }
        }

        // P: PasswordVerify
        public string PasswordVerify { get { return Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(_formData, textbox_passwordVerify, "textbox_passwordVerify"); } }


        // P: InformationMessage
        public string InformationMessage { set { div_informationMessage.InnerHtml = value; div_informationMessage.Visible = !string.IsNullOrEmpty(value); } }


        // P: UserSubstitution
        public UserSubstitutionView_I UserSubstitution { get { return control_userSubstitution; } private set { control_userSubstitution = (UserSubstitution)value; } }

        // P: PinSectionIsVisible
        public bool PinSectionIsVisible { set { div_pinContainer.Visible = value; } }

        // P: OldPINIsDisabled
        public bool OldPINIsDisabled { set { textbox_pinOld.IsDisabled = value; } }

        // P: NewPINMaxLength
        public int NewPINMaxLength { set { textbox_pinNew.MaxLength = value; } }

        // P: OldPIN
        public string OldPIN { get { return Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(_formData, textbox_pinOld, "textbox_pinOld"); } }

        // P: NewPIN
        public string NewPIN { get { return Dravobex.ContentCentral.WebUI.MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(_formData, textbox_pinNew, "textbox_pinNew"); } }

        // P: PasswordComplexityDescription
        public string PasswordComplexityDescription { set { div_passwordComplexityDescription.InnerHtml = value; div_passwordComplexityDescription.Visible = !string.IsNullOrEmpty(value); } }

#endregion
    }
}
