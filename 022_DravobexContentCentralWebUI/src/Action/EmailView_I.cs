/*
 * View contract for emailing documents. The presenter shows errors for documents without
 * permission or missing documents, and fills the template and address-book combo boxes. It reads
 * back the sender, recipients, subject, message and zip options. Zipping and password protection
 * are read-write flags, each paired with a Forced setter. The zip password is read twice, once as
 * the entry and once as the confirmation.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface EmailView_I : WebUI.Base.IUserControlViewBase
    {
        // Methods

        string GetMessageTextboxId();

        // Rendered state

        string DocumentsNoPermissionErrorText { set; }
        bool DocumentsNoPermissionErrorIsVisible { set; }
        string DocumentsMissingErrorText { set; }
        bool DocumentsMissingErrorIsVisible { set; }
        IOnDemandComboBoxDataSource TemplatesDataSource { set; }
        bool TemplateIsVisible { set; }
        string SelectedTemplate { get; }
        string From { get; set; }
        string AddresseeTo { get; }
        string AddresseeCc { get; }
        OnDemandComboBoxAddressBookDataSource AddressBookDataSource { set; }
        string Subject { get; }
        string AttachmentFileNames { set; }
        bool ZipAttachments { set; get; }
        bool ZipAttachmentsIsForced { set; }
        bool PasswordProtectZip { set; get; }
        bool PasswordProtectZipIsForced { set; }
        string ZipFileName { get; set; }
        string ZipFilePassword { get; }
        string ZipFilePasswordConfirm { get; }
        string Message { get; }
        bool RequestIsForAddressBookOdcb { get; }
    }
}
