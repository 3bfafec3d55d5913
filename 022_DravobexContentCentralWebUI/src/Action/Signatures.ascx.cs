/*
 * Web user control for the signature-request action. OnLoad builds a SignaturesPresenter from the
 * query string, and the presenter drives the page through the view-interface members. Setters push
 * values into Material Design controls or into private fields, getters read the user's posted
 * choices from _formData, and the GetIdFor methods return control ids for combo-box lookups.
 * Values held in the private fields reach the browser only in Render. Render emits them as
 * arguments to action_signatures_initialize after the markup, so they must be set before
 * rendering.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using static Dravobex.ContentCentral.BusinessObjects.SignatureSession;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class Signatures : UserControlViewBase, SignaturesView_I, ISkippableActionView
    {
        #region UserControlViewBase overrides
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _presenter = new SignaturesPresenter(this, this.Request.QueryString);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // On the Ajax path a new Signatures instance, not placed on any page, serves as the
            // view for the supplied form data.
            return new SignaturesPresenter(new Signatures(), formData, isAjax: true);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);

            SignaturesPresenter renderingPresenter = (SignaturesPresenter)this._presenter;

            // The script follows the control's markup. Booleans become JavaScript literals through
            // ToString().ToLowerInvariant(), so True becomes true. String fields are inserted as
            // they are, so each must already be JavaScript expression text, such as the quoted or
            // undefined values built by SetPredefinedSignatureLocationsSelections.
            HtmlHelper.RenderScriptElement(writer, "action_signatures_initialize(" 
                                                    + _isExistingSignatureSession.ToString().ToLowerInvariant() + ", " + _hasPermissionToDefineDocTypeSignatureLocations.ToString().ToLowerInvariant() + ", " + _signatureDefinitionLocationCountMap + ", " + _setPredefinedSignatureLocationsSelectionSource + ", " + _setPredefinedSignatureLocationsSelectionSourceDefinitionId + ", " + _disableEditingOfPredefinedSignatureLocations.ToString().ToLowerInvariant() + ", " + _workflowRowSelectedValues + ");");
        }
        #endregion
        
        #region SignaturesView_I implementations
        public string GetIdForMultiSelectUserList()
        {
            // The id is the field name itself, "odcb_users_multiSelect". Renaming the control
            // field changes the id that form-data lookups use.
            return nameof(odcb_users_multiSelect);
        }

        public string GetIdForMultiSelectAddressBookList()
        {
            return nameof(odcb_addressbook_multiSelect);
        }

        public void SetAllUserListsDataSource(IOnDemandComboBoxDataSource dataSource)
        {
            // The same data source is bound to both the multi-select and the single-select user
            // lists, so both offer the same entries.
            this.odcb_users_multiSelect.DataSource = dataSource;
            this.odcb_users_multiSelect.DataBind();
            
            this.odcb_users_singleSelect.DataSource = dataSource;
            this.odcb_users_singleSelect.DataBind();
        }

        public void SetMultiSelectUserListSelectedValues(List<Guid> userIds)
        {
            // Each guid is written in its default 36-character hyphenated form before being set as
            // a selected value.
            this.odcb_users_multiSelect.SetMultiSelectValues(userIds.Select(u => u.ToString()).ToArray());
        }

        public void SetAllAddressBookListsDataSource(IOnDemandComboBoxDataSource dataSource)
        {
            this.odcb_addressbook_multiSelect.DataSource = dataSource;
            this.odcb_addressbook_multiSelect.DataBind();

            this.odcb_addressbook_singleSelect.DataSource = dataSource;
            this.odcb_addressbook_singleSelect.DataBind();
        }

        public string GetIdForMessageTemplateOdbc()
        {
            return nameof(odcb_useMessageTemplateForRequestEmail);
        }

        public void SetMessageTemplateDataSource(IOnDemandComboBoxDataSource dataSource)
        {
            this.odcb_useMessageTemplateForRequestEmail.DataSource = dataSource;
            this.odcb_useMessageTemplateForRequestEmail.DataBind();
        }

        public string GetIdForPredefinedSignatureLocationsSourceOdbc()
        {
            return nameof(odcb_predefinedSignatureLocationsSource);
        }

        public string GetIdForPredefinedSignatureLocationsDefinitionsOdbc()
        {
            return nameof(odcb_predefinedSignatureLocationsDefinitions);
        }

        public void SetPredefinedSignatureLocationsSourceDataSource(IOnDemandComboBoxDataSource dataSource)
        {
            this.odcb_predefinedSignatureLocationsSource.DataSource = dataSource;
            this.odcb_predefinedSignatureLocationsSource.DataBind();
        }

        public void SetPredefinedSignatureLocationsDefinitionsDataSource(IOnDemandComboBoxDataSource dataSource)
        {
            this.odcb_predefinedSignatureLocationsDefinitions.DataSource = dataSource;
            this.odcb_predefinedSignatureLocationsDefinitions.DataBind();
        }

        public void ShowReceivedSignaturesBlock()
        {
            // Uses server-side Visible; a control whose Visible is false is not rendered at all.
            this.div_signaturesReceivedContainer.Visible = true;
        }

        private static void ShowHideControlViaCss(HtmlControl control, bool visible)
        {
            // Hides by CSS class rather than Visible, so the element is still rendered. The marker
            // class is stripped in three forms (after a space, before a space, alone) and added
            // back once if the control should be hidden. For example, "card
            // __action_signatures_HiddenControl" becomes "card" when shown, and an empty class
            // becomes " __action_signatures_HiddenControl" when hidden. Repeated calls therefore
            // never add the marker twice.
            string controlClass = control.Attributes["class"] ?? "";

            //Remove __action_signatures_HiddenControl if it exists
            controlClass = controlClass.Replace(" __action_signatures_HiddenControl", "").Replace("__action_signatures_HiddenControl ", "").Replace("__action_signatures_HiddenControl", "");

            //Add __action_signatures_HiddenControl if necessary
            if (!visible)
            {
                controlClass += " __action_signatures_HiddenControl";
            }

            control.Attributes["class"] = controlClass;
        }
        #endregion

        #region Properties (from SignaturesView_I)
        public bool IsExistingSignatureSession
        {
            set { _isExistingSignatureSession = value; }
        }

        public string SkipMessage
        {
            // Showing the skip message also sets the primary controls invisible server-side, so
            // none of them are rendered.
            set { div_skipMessage.InnerHtml = value; div_skipMessage.Visible = true; div_primaryControls.Visible = false; }
        }

        public string SubmitButtonText
        {
            set
            {
                // The button group may lack this button; in that case the text is not applied and
                // nothing throws.
                Button button_submit = (Button)__actionbox_buttons.GetButtonById("button_submit");
                
                if (button_submit != null)
                {
                    button_submit.Text = value;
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
                return __actionbox_footertext.InnerHtml;
            }
            set
            {
                __actionbox_footertext.InnerHtml = value;
            }
        }

        public string SubmitButtonLabelText
        {
            set
            {
                // Unlike SubmitButtonText there is no null check here, so the button group must
                // contain button_submit.
                this.__actionbox_buttons.GetButtonById("button_submit").Text = value;
            }
        }

        public bool AllowUpdate
        {
            set
            {
                // Searches this control's tree by id. If no button_update exists, the value is
                // ignored.
                var update = Utility.FindControlRecursive(this, "button_update");
                if (update != null) update.Visible = value;
            }
        }

        public bool AllowSubmitAll
        {
            set
            {
                var submitAll = Utility.FindControlRecursive(this, "button_submitAll");
                if (submitAll != null) submitAll.Visible = value;
            }
        }

        public string SubmitAllButtonLabelText
        {
            set
            {
                // There is no null check here, so the button group must contain button_submitAll.
                this.__actionbox_buttons.GetButtonById("button_submitAll").Text = value;
            }
        }

        public string EmailAddresses
        {
            get
            {
                // Getters like this one read the posted value from _formData through
                // ComponentHelper, using the field name as the key. Setters only set the control's
                // value for rendering.
                return ComponentHelper.GetTextBoxValue(this._formData, this.textbox_addresseeTo, nameof(textbox_addresseeTo));
            }
            set
            {
                this.textbox_addresseeTo.ValueAsString = value;
            }
        }

        public bool NotifyOnCompletion
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, this.checkbox_NotifyOnCompletion, nameof(checkbox_NotifyOnCompletion));
            }
            set
            {
                this.checkbox_NotifyOnCompletion.Checked = value;
            }
        }

        public bool SendDocToRecipientsWhenSigningComplete
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, this.checkbox_SendSignedDocumentToRecipientsWhenSigningIsComplete, nameof(checkbox_SendSignedDocumentToRecipientsWhenSigningIsComplete));
            }
            set
            {
                this.checkbox_SendSignedDocumentToRecipientsWhenSigningIsComplete.Checked = value;
            }
        }

        public int? MinimumSignaturesRequiredPerSignatory
        {
            get
            {
                // Empty or non-integer text means no minimum: "3" gives 3, while "" or "abc" gives
                // null. No range is checked, so "0" or "-1" are returned as parsed.
                string textboxGuts = ComponentHelper.GetTextBoxValue(_formData, this.textbox_minimumSignaturesRequiredPerSignatory, nameof(textbox_minimumSignaturesRequiredPerSignatory));

                if (string.IsNullOrEmpty(textboxGuts)) return null;

                int retVal;

                if (!int.TryParse(textboxGuts, out retVal))
                    return null;
                else
                    return retVal;
            }
            set
            {
                // A null value writes an empty string, because a nullable int's ToString returns
                // "" when it has no value.
                this.textbox_minimumSignaturesRequiredPerSignatory.ValueAsString = value.ToString();
            }
        }

        public string SignaturesReceivedText
        {
            set
            {
                label_SignaturesReceived.Text = value;
            }
        }

        public bool ShowDefineSignatureLocationsButton
        {
            set
            {
                // Uses the CSS toggle, so the container stays in the markup even when hidden.
                ShowHideControlViaCss(this.div_defineSignatureLocationsContainer, value);
            }
        }

        public string UrlForDefiningSignatureLocations
        {
            set
            {
                // Written into a hidden input, so the value travels in the page markup rather than
                // in the initialization script.
                this.signatures_constants_defineSignatureLocationUrl.Value = value;
            }
        }

        public string AdditionalFormDataForRefreshingNumberOfSignatureLocations
        {
            set
            {
                this.hidden_additionalFormDataForRefreshingNumberOfSignatureLocations.Value = value;
            }
        }

        public string SignatureDefinitionLocationCountMap
        {
            set
            {
                // Stored as-is and inserted raw into Render's script call.
                _signatureDefinitionLocationCountMap = value;
            }
        }

        public bool DisableEditingOfPredefinedSignatureLocations
        {
            set
            {
                _disableEditingOfPredefinedSignatureLocations = value;
            }
        }

        public bool HasPermissionToDefineDocTypeSignatureLocations
        {
            set
            {
                _hasPermissionToDefineDocTypeSignatureLocations = value;
            }
        }

        public bool CustomizeSignatureRequestEmail
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, this.checkbox_CustomizeSignatureRequestEmail, nameof(this.checkbox_CustomizeSignatureRequestEmail));
            }
            set
            {
                this.checkbox_CustomizeSignatureRequestEmail.Checked = value;
                // The checkbox state and the visibility of the subject/body container are set
                // together, so they start out consistent. The getter reads only the posted
                // checkbox.
                ShowHideControlViaCss(this.div_customizeSignatureRequestEmailContentsContainer, value);
            }
        }

        public string CustomizeSignatureRequestEmailSubject
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_customizeSignatureRequestEmailSubject, nameof(this.textbox_customizeSignatureRequestEmailSubject));
            }
            set
            {
                this.textbox_customizeSignatureRequestEmailSubject.ValueAsString = value;
            }
        }

        public string CustomizeSignatureRequestEmailBody
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_customizeSignatureRequestEmailBody, nameof(this.textbox_customizeSignatureRequestEmailBody));
            }
            set
            {                
                this.textbox_customizeSignatureRequestEmailBody.ValueAsString = value;
            }
        }

        public bool UseMessageTemplateForRequestEmail
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, this.checkbox_UseMessageTemplateForRequestEmail, nameof(this.checkbox_UseMessageTemplateForRequestEmail));
            }
            set
            {
                this.checkbox_UseMessageTemplateForRequestEmail.Checked = value;
                // Same pairing as CustomizeSignatureRequestEmail, applied to the message-template
                // container.
                ShowHideControlViaCss(this.div_useMessageTemplateForRequestEmailContentsContainer, value);
            }
        }

        public string SelectedMessageTemplateIdForRequestEmail
        {
            get
            {
                // Without form data there is no posted selection. An empty value, or the text of
                // Guid.Empty, also counts as no template chosen.
                if (_formData == null) return null;
                var selectedValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, GetIdForMessageTemplateOdbc());
                if (selectedValue != null && !string.IsNullOrEmpty(selectedValue.Value) && selectedValue.Value != Guid.Empty.ToString()) return selectedValue.Value;
                return null;
            }
            set
            {
                this.odcb_useMessageTemplateForRequestEmail.SetSelectedValue(new OnDemandComboBoxValue(value, false));
            }
        }

        public string SelectedPredefinedSignatureLocationsSource
        {
            get
            {
                if (_formData == null) return null;
                var selectedValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, GetIdForPredefinedSignatureLocationsSourceOdbc());
                // Here only null or empty counts as no selection. Unlike the template id, a
                // Guid.Empty string is returned unchanged.
                if (selectedValue == null || string.IsNullOrEmpty(selectedValue.Value)) return null;
                return selectedValue.Value;
            }
            set
            {
                this.odcb_predefinedSignatureLocationsSource.SetSelectedValue(new OnDemandComboBoxValue(value, false));
            }
        }

        public string SelectedPredefinedSignatureLocationsSourceDefinitionId
        {
            get
            {
                if (_formData == null) return null;
                var selectedValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, GetIdForPredefinedSignatureLocationsDefinitionsOdbc());
                if (selectedValue == null || string.IsNullOrEmpty(selectedValue.Value)) return null;
                return selectedValue.Value;
            }
            set
            {
                this.odcb_predefinedSignatureLocationsDefinitions.SetSelectedValue(new OnDemandComboBoxValue(value, false));
            }
        }

        public void SetPredefinedSignatureLocationsSelections(string source, string definitionId)
        {
            _setPredefinedSignatureLocationsSelectionSource = $"'{source}'";
            // Both values are quoted for the script call: source "Doc" becomes 'Doc', and a null
            // source becomes ''. A null or empty definitionId becomes the bare word undefined.
            _setPredefinedSignatureLocationsSelectionSourceDefinitionId = string.IsNullOrEmpty(definitionId) ? (definitionId = "undefined") : $"'{definitionId}'";
        }
        #endregion
        
        public ClientSelectedWorkflowRecipient[] GetSelectedWorkflowRecipients()
        {
            // Recipients are parsed from the posted form data, not from control state.
            return KeyValueUtility.GetSignatureWorkflowRecipientsFromCollection(this._formData);
        }

        public string WorkflowRowSelectedValues
        {
            set
            {
                // Passed unchanged into Render's script call.
                _workflowRowSelectedValues = value;
            }
        }

        #region Fields
        /// <summary>
        /// The presenter fills these fields through the setters, and only Render reads them.
        /// </summary>
        private bool _isExistingSignatureSession;

        private string _signatureDefinitionLocationCountMap;

        private bool _disableEditingOfPredefinedSignatureLocations;

        private bool _hasPermissionToDefineDocTypeSignatureLocations;

        private string _setPredefinedSignatureLocationsSelectionSource;

        private string _setPredefinedSignatureLocationsSelectionSourceDefinitionId;

        private string _workflowRowSelectedValues;
        #endregion
    }
}
