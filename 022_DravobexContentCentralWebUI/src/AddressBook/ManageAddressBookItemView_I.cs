/*
 * Address book entry editor view: company, contact, e-mail and fax are read and written as
 * strings, while the editing flag and the extra form data for the confirm click can only be
 * written.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.AddressBook
{
    public interface ManageAddressBookItemView_I : IUserControlViewBase
    {
        //
        // Properties
        //
        bool IsEditing
        {
            set;
        }
        string CompanyName
        {
            get;
            set;
        }
        string ContactName
        {
            get;
            set;
        }
        string Email
        {
            get;
            set;
        }
        string Fax
        {
            get;
            set;
        }
        string AdditionalFormDataOnConfirmButtonClick
        {
            set;
        }
        //
    }
}
