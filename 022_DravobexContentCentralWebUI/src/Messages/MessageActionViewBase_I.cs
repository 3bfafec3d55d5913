/*
 * Message action prompt with button text and confirmation message, items total text, and extra
 * form data sent on confirm.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Messages
{
    public interface MessageActionViewBase_I : IUserControlViewBase
    {
        string SubmitButtonText { set; }
        string ConfirmationMessage { set; }
        string ItemsTotalText { get; set; }
        string AdditionalFormDataOnConfirmButtonClick { set; }
    }
}
