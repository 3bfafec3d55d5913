/*
 * Address book delete view: the caller sets render suppression, button and confirmation texts and
 * extra form data for the confirm click, and the items-total text can be read back.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.AddressBook
{
    public interface DeleteView_I : IUserControlViewBase
    {
        //
        // Properties
        //
        bool DoNotRender
        {
            set;
        }
        string SubmitButtonText
        {
            set;
        }
        string ConfirmationMessage
        {
            set;
        }
        string ItemsTotalText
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
