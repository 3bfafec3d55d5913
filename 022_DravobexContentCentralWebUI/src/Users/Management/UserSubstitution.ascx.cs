/*
 * Serves as the view for a user's substitution settings. Each property either reads a control's
 * posted value from _formData through ComponentHelper or writes to the server control. The public
 * methods pass validation and change collection to a UserSubstitutionPresenter held in _presenter.
 * That presenter is created in OnLoad for a normal page request or in the AJAX constructor.
 * AddEditUserPresenter then calls IsValid, SubstitutionIsVisible and GetUserSubstituteChanges on
 * it while saving.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using EntitySpaces.Core;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    public partial class UserSubstitution : UserControlViewBase, UserSubstitutionView_I, IUserControlViewBase
    {
        #region Public Constructors

        public UserSubstitution()
        {
        }

        #endregion Public Constructors

        /// <summary>
        /// Used for AJAX posts: only then is a presenter created here, since a normal request gets
        /// its presenter in OnLoad.
        /// </summary>
        public UserSubstitution(NameValueCollection formData, bool isAjax)
            : this()
        {
            if (isAjax)
            {
                _presenter = new UserSubstitutionPresenter(this, formData, true);
            }
        }

        #region UserControlViewBase

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // Builds a fresh control with its own presenter over the posted values, rather than
            // reusing this instance.
            return new UserSubstitutionPresenter(new UserSubstitution(), formData, isAjax: true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Normal requests take their input from the query string.
            _presenter = new UserSubstitutionPresenter(this, Request.QueryString, isAjax: false);
        }

        #endregion UserControlViewBase

        private UserOptions _userToEditOptions;
        private bool _substitutionIsVisible;

        #region Public members

        /// <summary>
        /// IsValid and GetUserSubstituteChanges both need _presenter to hold a
        /// UserSubstitutionPresenter, set in OnLoad or the AJAX constructor; otherwise the cast
        /// yields null and the call throws.
        /// </summary>
        public bool IsValid(out string userSubstitutionError)
        {
            return (_presenter as UserSubstitutionPresenter).IsValid(out userSubstitutionError);
        }

        public UserSubstituteCollection GetUserSubstituteChanges(out List<esEntity> additionalEntitiesToSave)
        {
            return (_presenter as UserSubstitutionPresenter).GetUserSubstituteChanges(out additionalEntitiesToSave);
        }

        #endregion Public members

        #region Internal members

        public Guid Internal_SubstituteUserListSelectionDataSourceCallbackId
        {
            set { hidden_listSelectionDataSourceCallbackId.Value = value.ToString(); }
        }

        public Guid? Internal_ListSelectionUserIdToExclude
        {
            get
            {
                // A missing or non-GUID posted value yields null.
                string userIdToExcludeString = ComponentHelper.GetInputHiddenValue(_formData, hidden_userSubstitutionListSelectionUserIdToExclude, "hidden_userSubstitutionListSelectionUserIdToExclude");
                Guid userIdToExclude;
                if (Guid.TryParse(userIdToExcludeString, out userIdToExclude))
                {
                    return userIdToExclude;
                }
                else
                {
                    return null;
                }
            }

            // A null value writes an empty string, since a Guid? without a value formats as empty.
            set { hidden_userSubstitutionListSelectionUserIdToExclude.Value = (value).ToString(); }
        }

        public bool Internal_InitialStateEnabled
        {
            get
            {
                // Missing or unparseable input reads as false; Boolean.TryParse ignores case.
                string value = ComponentHelper.GetInputHiddenValue(_formData, hidden_userSubstitutionInitialStateEnabled, "hidden_userSubstitutionInitialStateEnabled");
                bool boolValue;
                if (Boolean.TryParse(value, out boolValue))
                {
                    return boolValue;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // Written in lowercase, e.g. True becomes true.
                hidden_userSubstitutionInitialStateEnabled.Value = value.ToString().ToLowerInvariant();
            }
        }

        public string Internal_SelectedSubstituteUserNames
        {
            set
            {
                textbox_selectedSubstituteUserNames.ValueAsString = value;
            }
        }

        public string Internal_SelectedSubstituteUserIds
        {
            get
            {
                // Returns the raw posted string of selected IDs without parsing it.
                return ComponentHelper.GetInputHiddenValue(_formData, hidden_selectedSubstituteUserIds, "hidden_selectedSubstituteUserIds");
            }
            set
            {
                hidden_selectedSubstituteUserIds.Value = value;
            }
        }

        public bool IsEnableUserSubstitutionChecked { get { return ComponentHelper.GetCheckBoxValue(_formData, checkbox_UserSubstitutionEnabled, "checkbox_UserSubstitutionEnabled"); } set { checkbox_UserSubstitutionEnabled.Checked = value; } }

        public string Internal_FromDate { get { return ComponentHelper.GetTextBoxValue(_formData, textbox_userSubstituteFromDate, "textbox_userSubstituteFromDate", false); } set { textbox_userSubstituteFromDate.ValueAsString = value; } }

        public string Internal_ToDate { get { return ComponentHelper.GetTextBoxValue(_formData, textbox_userSubstituteToDate, "textbox_userSubstituteToDate", false); } set { textbox_userSubstituteToDate.ValueAsString = value; } }

        public UserOptions UserToEditOptions { get { return _userToEditOptions; } set { _userToEditOptions = value; } }

        /// <summary>
        /// AddEditUserPresenter reads this to decide whether substitution changes are taken and
        /// saved; it changes only through Internal_SetSubstitutionIsVisible.
        /// </summary>
        public bool SubstitutionIsVisible { get { return _substitutionIsVisible; } }

        public void Internal_SetSubstitutionIsVisible(bool value)
        {
            // The container can be null when the control is created directly rather than from its
            // markup, as Ajax_GetPresenter does; the flag is stored either way.
            if (div_userSubstitutionContainer != null)
            {
                div_userSubstitutionContainer.Visible = value;
            }
            _substitutionIsVisible = value;
        }

        /// <summary>
        /// Both date boxes share one mask, so From and To accept the same format.
        /// </summary>
        public string Internal_DateMask { set { textbox_userSubstituteFromDate.Mask = value; textbox_userSubstituteToDate.Mask = value; } }

        #endregion Internal members
    }
}
