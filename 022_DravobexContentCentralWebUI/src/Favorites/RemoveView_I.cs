/*
 * Remove-from-favorites prompt like the add view, plus extra form data that is sent when the
 * confirm button is clicked.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Favorites
{
    public interface RemoveView_I : IUserControlViewBase
    {
        string SubmitButtonText { set; }
        string ConfirmationMessage { set; }
        string ItemsTotalText { get; set; }
        string AdditionalFormDataOnConfirmButtonClick { set; }
    }
}
