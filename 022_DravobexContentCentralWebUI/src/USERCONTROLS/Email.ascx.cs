/*
 * View for the email action. It connects an EmailPresenter to the form's text boxes, checkboxes,
 * hidden inputs and combo boxes. OnLoad creates the presenter from the query string, while
 * Ajax_GetPresenter creates one over a new Email instance with the posted form data. Setters push
 * the presenter's values into the controls for rendering. Getters read the user's entries back out
 * of the posted form data by control id, so they reflect only what a postback sent.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI.USERCONTROLS
{
    public partial class Email
        : UserControlViewBase, EmailView_I
    {
        #region Overrides
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _presenter = new EmailPresenter(this, Request.QueryString);
        }
        #endregion

        #region Implementations
        public override MaterialDesignPresenter Ajax_GetPresenter(
                NameValueCollection formData)
        {
            return new EmailPresenter(new Email(), formData, isAjax: true);
        }

        public string GetMessageTextboxId()
        {
            // The Message getter also uses this id, so the presenter and the getter always name
            // the message box the same way.
            return nameof(textbox_message);
        }

        public string DocumentsNoPermissionErrorText
        {
            set { textbox_documentsNoPermissionError.ValueAsString = value; }
        }

        public bool DocumentsNoPermissionErrorIsVisible
        {
            set { textbox_documentsNoPermissionError.Visible = value; }
        }

        public string DocumentsMissingErrorText
        {
            set { textbox_documentsMissingError.ValueAsString = value; }
        }

        public bool DocumentsMissingErrorIsVisible
        {
            set { textbox_documentsMissingError.Visible = value; }
        }

        public ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.IOnDemandComboBoxDataSource TemplatesDataSource
        {
            set
            {
                odcb_messageTemplates.DataSource = value;
                // DataBind runs right after the source is assigned, so the combo box is bound to
                // each new source.
                odcb_messageTemplates.DataBind();
            }
        }

        public bool TemplateIsVisible
        {
            set { odcb_messageTemplates.Visible = value; }
        }

        public string SelectedTemplate
        {
            get
            {
                // Without posted data, as on initial load, no template can be selected and null is
                // returned before any lookup.
                if (_formData == null)
                {
                    return null;
                }

                var odcbValue = ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(
                    _formData, nameof(odcb_messageTemplates));

                // An empty selected value is reported the same as no selection: null.
                if (odcbValue == null || string.IsNullOrEmpty(odcbValue.Value))
                {
                    return null;
                }

                return odcbValue.Value;
            }
        }

        public string From
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData,
                    textbox_addresseeFrom,
                    nameof(textbox_addresseeFrom));
            }
            set { textbox_addresseeFrom.ValueAsString = value; }
        }

        public string AddresseeTo
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData,
                    textbox_addresseeTo,
                    nameof(textbox_addresseeTo));
            }
        }

        public string AddresseeCc
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData,
                    textbox_addresseeCc,
                    nameof(textbox_addresseeCc));
            }
        }

        public OnDemandComboBoxAddressBookDataSource AddressBookDataSource
        {
            set
            {
                odcb_addressbook.DataSource = value;
                odcb_addressbook.DataBind();
            }
        }

        public string Subject
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData,
                    textbox_subject,
                    nameof(textbox_subject));
            }
        }

        public string AttachmentFileNames
        {
            set { textbox_attachmentFileNames.ValueAsString = value; }
        }

        public bool ZipAttachments
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData,
                    check_zipAttachments,
                    nameof(check_zipAttachments));
            }
            // The getter reads the posted checkbox state, while the setter only sets the initial
            // checked state that is rendered.
            set { check_zipAttachments.Checked = value; }
        }

        public bool ZipAttachmentsIsForced
        {
            // The flag is stored as the lowercase text "true" or "false" in a hidden input.
            set { hidden_zipAttachmentsIsForced.Value = value.ToString().ToLower(); }
        }

        public bool PasswordProtectZip
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData,
                    check_passwordProtectZip,
                    nameof(check_passwordProtectZip));
            }
            set { check_passwordProtectZip.Checked = value; }
        }

        public bool PasswordProtectZipIsForced
        {
            // This uses the same lowercase "true"/"false" form as ZipAttachmentsIsForced.
            set { hidden_passwordProtectZipIsForced.Value = value.ToString().ToLower(); }
        }

        public string ZipFileName
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData,
                    textbox_zipFileName,
                    nameof(textbox_zipFileName));
            }
            set { textbox_zipFileName.ValueAsString = value; }
        }

        public string ZipFilePassword
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData,
                    textbox_zipFilePassword,
                    nameof(textbox_zipFilePassword));
            }
        }

        public string ZipFilePasswordConfirm
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData,
                    textbox_zipFilePasswordConfirm,
                    nameof(textbox_zipFilePasswordConfirm));
            }
        }

        public string Message
        {
            get
            {
                // The id comes from GetMessageTextboxId rather than a second nameof, so both refer
                // to one name.
                return ComponentHelper.GetTextBoxValue(_formData,
                    textbox_message,
                    GetMessageTextboxId());
            }
        }

        public bool RequestIsForAddressBookOdcb
        {
            get
            {
                // The comparison is exact and case-sensitive against "true", so a posted "True",
                // an empty value or a missing field all give false.
                return ComponentHelper.GetInputHiddenValue(_formData,
                    hidden_requestIsForAddressBookOdcb,
                    nameof(hidden_requestIsForAddressBookOdcb))
                    == bool.TrueString.ToLower();
            }
        }
        #endregion
    }
}
